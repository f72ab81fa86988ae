/*
 * Bindable right-side menu entry with a title, target view model type, image index and command.
 * Its BackColor follows the app theme. The constructor applies the saved theme at once and then
 * reapplies it whenever a ChangeThemeMessage arrives.
 */
using System;
using System.Drawing;
using GateControl.Enums;
using GateControl.Messages;
using GateControl.Models.Bases;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;

namespace GateControl.Models
{
    public class RightMenuItem : BaseModel
    {
        private MvxSubscriptionToken _tokenDesign;

        public RightMenuItem()
        {
            RefreshDesign();
            // The token is kept in a field because the MvvmCross messenger drops a subscription
            // once its token is collected.
            _tokenDesign =
            MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ChangeThemeMessage>((message) =>
            {
                     RefreshDesign();
            });
        }

        private void RefreshDesign()
        {
            Theme(Services.Settings.SavedTheme);
        }

        /// <summary>
        /// A theme not listed in the switch leaves BackColor at its previous value, which is the
        /// default color for a new item.
        /// </summary>
        public void Theme(ThemesEnum theme)
        {
            switch (theme)
            {
                case ThemesEnum.Orange:
                    BackColor = Color.FromArgb(175, 134, 56);
                    break;

                case ThemesEnum.Red:
                    BackColor = Color.FromArgb(204, 0, 51);
                    break;

                case ThemesEnum.Purple:
                    BackColor = Color.FromArgb(134, 63, 145);
                    break;

                case ThemesEnum.Green:
                    BackColor = Color.FromArgb(133, 160, 90);
                    break;
            }
        }

        private string _title;

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public Type ViewModelType { get; set; }
        public int ImageIndex { get; set; }
        [JsonIgnore]
        private Color _backColor;
        /// <summary>
        /// Left out of JSON because it is recomputed from the saved theme on construction.
        /// </summary>
        [JsonIgnore]
        public Color BackColor
        {
            get => _backColor;
            set
            {
                _backColor = value;
                RaisePropertyChanged(() => BackColor);
            }
        }

        public MvxCommand Command { get; set; }
    }
}
