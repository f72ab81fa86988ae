/*
 * Shows a fixed set of icon image paths and stores the one the user picks. Prepare keeps the
 * navigation parameters and Initialize copies the invitation text and current image path into
 * bindable properties, so Prepare must run first. Choosing a non-empty path writes it to
 * Settings.SavedPicture, publishes SavePictureMessage and closes the view; Cancel closes without
 * saving.
 */
using GateControl.Enums;
using GateControl.Messages;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;
using System.Collections.Generic;
using System.Threading.Tasks;
using GateControl.InitParams;
using JetBrains.Annotations;

namespace GateControl.ViewModels
{
    public class IconsViewModel : MainViewModel<InitParameters>
    {
        /// <summary>
        /// Holds the parameters from Prepare until Initialize reads them.
        /// </summary>
        private InitParameters _initialParameter;
        private string _imgPath;
        private string _invitation;
        private string _selectedPicture;
        private List<string> _pictureList;

        public IconsViewModel([NotNull] IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(GateControl.Services.Settings.SavedLanguage.ToString());
            // Both lists hold 25 paths in the same order; only the file names of the sixteen
            // numbered icons differ, spelled out on Android and numeric elsewhere.
            if (CurrentPlatform == PlatformEnum.Android)
            {
                PictureList = new List<string>()
                {
                    "/Assets/Icons/Bar.png",
                    "/Assets/Icons/Garage.png",
                    "/Assets/Icons/Home.png",
                    "/Assets/Icons/Work.png",
                    "/Assets/Icons/door.png",
                    "/Assets/Icons/gyar.png",
                    "/Assets/Icons/kiskapu.png",
                    "/Assets/Icons/lock.png",
                    "/Assets/Icons/road.png",
                    "/Assets/Icons/one.png",
                    "/Assets/Icons/two.png",
                    "/Assets/Icons/three.png",
                    "/Assets/Icons/four.png",
                    "/Assets/Icons/five.png",
                    "/Assets/Icons/six.png",
                    "/Assets/Icons/seven.png",
                    "/Assets/Icons/eight.png",
                    "/Assets/Icons/nine.png",
                    "/Assets/Icons/ten.png",
                    "/Assets/Icons/eleven.png",
                    "/Assets/Icons/twelve.png",
                    "/Assets/Icons/thirteen.png",
                    "/Assets/Icons/fourteen.png",
                    "/Assets/Icons/fiftteen.png",
                    "/Assets/Icons/sixteen.png"
                };
            }
            else
            {
                PictureList = new List<string>()
                {
                    "/Assets/Icons/Bar.png",
                    "/Assets/Icons/Garage.png",
                    "/Assets/Icons/Home.png",
                    "/Assets/Icons/Work.png",
                    "/Assets/Icons/door.png",
                    "/Assets/Icons/gyar.png",
                    "/Assets/Icons/kiskapu.png",
                    "/Assets/Icons/lock.png",
                    "/Assets/Icons/road.png",
                    "/Assets/Icons/1.png",
                    "/Assets/Icons/2.png",
                    "/Assets/Icons/3.png",
                    "/Assets/Icons/4.png",
                    "/Assets/Icons/5.png",
                    "/Assets/Icons/6.png",
                    "/Assets/Icons/7.png",
                    "/Assets/Icons/8.png",
                    "/Assets/Icons/9.png",
                    "/Assets/Icons/10.png",
                    "/Assets/Icons/11.png",
                    "/Assets/Icons/12.png",
                    "/Assets/Icons/13.png",
                    "/Assets/Icons/14.png",
                    "/Assets/Icons/15.png",
                    "/Assets/Icons/16.png"
                };
            }
        }
        /// <summary>
        /// Called before Initialize, which dereferences the stored parameter.
        /// </summary>
        public override void Prepare(InitParameters parameter)
        {
            this._initialParameter = parameter;
        }

        /// <summary>
        /// The base initialization completes before the text and image path are bound.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            Init(_initialParameter.InvitationText, _initialParameter.ImgPath);
        }
        /// <summary>
        /// Public, so the two values can also be set without going through Prepare.
        /// </summary>
        public void Init(string invitationText, string imgPath)
        {
            Invitation = invitationText;
            ImgPath = imgPath;
        }
        public override MvxCommand CancelCommand => new MvxCommand(this.CancelExecute);
        /// <summary>
        /// Closing here leaves Settings.SavedPicture unchanged.
        /// </summary>
        private void CancelExecute()
        {
            GateControl.Services.NavigationService.getInstance().Close(this);
        }
        public MvxCommand<string> SelectedPictureCommand => new MvxCommand<string>(this.SelectedPictureExecute);
        /// <summary>
        /// All saving is done by the SelectedPicture setter.
        /// </summary>
        private void SelectedPictureExecute(string path)
        {
            SelectedPicture = path;
        }
        public string ImgPath
        {
            get => this._imgPath;
            set
            {
                this._imgPath = value;
                RaisePropertyChanged(() => ImgPath);
            }
        }
        public string Invitation
        {
            get => this._invitation;
            set
            {
                this._invitation = value;
                RaisePropertyChanged(() => Invitation);
            }
        }
        /// <summary>
        /// A null or empty path only updates the property; any other path is saved and the view
        /// closes at once.
        /// </summary>
        public string SelectedPicture
        {
            get => this._selectedPicture;
            set
            {
                this._selectedPicture = value;
                RaisePropertyChanged(() => SelectedPicture);
                if (!string.IsNullOrEmpty(_selectedPicture))
                {
                    // The setting is written before the message is published, so a handler that
                    // reads Settings.SavedPicture finds the new path.
                    GateControl.Services.Settings.SavedPicture = _selectedPicture;
                    MessengerService.Publish(new SavePictureMessage(this));
                    GateControl.Services.NavigationService.getInstance().Close(this);
                }
            }
        }
        public List<string> PictureList
        {
            get => this._pictureList;
            set
            {
                this._pictureList = value;
                RaisePropertyChanged(() => PictureList);
            }
        }
    }
}
