/*
 * Bindable timer control entry with an enable flag, a mode string, a name, per-day time windows
 * and output flags. The Name setter refuses names that match CharacterHelper.CharacterRegex in the
 * same way as EntrySchemeItem.
 */
using System.Collections.ObjectModel;
using GateControl.Models.Bases;
using GateControl.Services;
using GateControl.Utils;
using Newtonsoft.Json;

namespace GateControl.Models
{
    public class TimerControlItem : BaseModel
    {
        private string _name;

        /// <summary>
        /// Resolved from the IoC container on each access and left out of JSON.
        /// </summary>
        [JsonIgnore]
        public IDialogService DialogService => MvvmCross.Mvx.IoCProvider.Resolve<IDialogService>();

        public bool IsEnable { get; set; }
        public string controlMode { get; set; }
        public string Name
        {
            get => _name;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // A matching name is not stored. Raising the change restores the old name in
                    // bindings, and a main-thread dialog lists the characters ~^<>=|$& after the
                    // CharacterText message.
                    if (CharacterHelper.CharacterRegex.IsMatch(value))
                    {
                        RaisePropertyChanged(() => Name);
                        InvokeOnMainThread(() =>
                        {
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("CharacterHeader"),
                                $"{SharedTextSource.GetText("CharacterText")}~^<>=|$&");
                        }
                       , true);
                    }
                    else
                    {
                        _name = value;
                        RaisePropertyChanged(() => Name);
                    }
                }
                else
                {
                    // Null and empty names skip the character check and are stored directly.
                    _name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        public ObservableCollection<DaysItem> DaysList { get; set; }

        public bool IsOut1 { get; set; }
        public bool IsOut2 { get; set; }

        public bool IsVisibleOuts { get; set; }
    }
}
