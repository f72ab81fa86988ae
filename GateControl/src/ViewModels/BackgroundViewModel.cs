/*
 * Lets the user pick an app background from a fixed list of bundled image paths. Choosing one
 * saves it to settings, publishes a SaveBackgroundMessage for listeners, and closes the screen;
 * cancelling closes without saving. The invitation text arrives through the navigation parameters,
 * and the current background is read from settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;
using Settings = GateControl.Services.Settings;

namespace GateControl.ViewModels
{
    public class BackgroundViewModel : MainViewModel<InitParameters>
    {
        #region Attributes
        private string _imgPath;
        private string _invitation;
        private string _selectedPicture;
        private List<string> _pictureList;
        private Dictionary<string, string> _androidPictureList;
        /// <summary>
        /// Stored by Prepare and read in Initialize, so Prepare must run first.
        /// </summary>
        private InitParameters _initialParameter;

        #endregion Attributes

        #region Constructor
        public BackgroundViewModel(IViewModelParams param) : base(param) 
		{
            // Texts load for the saved language. The picture list holds 17 asset paths, and
            // whichever path is selected is stored unchanged as the saved background.
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
			this.PictureList = new List<string>
			{
				"/Assets/Design/Green/Background.png",
				"/Assets/Design/Purple/Background.png",
				"/Assets/Design/Orange/Background.png",
				"/Assets/Design/Red/Background.png",
				"/Assets/Design/One/Background.png",
				"/Assets/Design/Two/Background.png",
				"/Assets/Design/Three/Background.png",
				"/Assets/Design/Four/Background.png",
				"/Assets/Design/Five/Background.png",
				"/Assets/Design/Six/Background.png",
				"/Assets/Design/Seven/Background.png",
				"/Assets/Design/Eight/Background.png",
				"/Assets/Design/Nine/Background.png",
				"/Assets/Design/Ten/Background.png",
				"/Assets/Design/Eleven/Background.png",
				"/Assets/Design/Twelve/Background.png",
				"/Assets/Design/Meltatia/Background.png",
			};
        }
        #endregion Constructor

        #region Behaviours
        public override void Prepare(InitParameters parameter)
        {
            _initialParameter = parameter;
        }

		public async override Task Initialize()
        {
            await base.Initialize();

            Init(_initialParameter.InvitationText);
        }

        /// <summary>
        /// Sets the invitation text and shows the currently saved background path as the image.
        /// </summary>
        public void Init(string invitationText)
        {
            this.Invitation = invitationText;
            this.ImgPath = Settings.SavedBackgroundPictures;
        }
        #endregion Behaviours

        #region Commands
        public override MvxCommand CancelCommand
        {
            get { return new MvxCommand(CancelExecute); }
        }
        /// <summary>
        /// Closes without touching the saved background.
        /// </summary>
        private void CancelExecute()
        {
            NavigationService.getInstance().Close<BackgroundViewModel>(this);
        }

        public MvxCommand<string> SelectedPictureCommand
        {
            get { return new MvxCommand<string>(SelectedPictureExecute); }
        }
        /// <summary>
        /// Selection works entirely through the SelectedPicture setter, which saves, notifies and
        /// closes.
        /// </summary>
        private void SelectedPictureExecute(string path)
        {
            this.SelectedPicture = path;
        }
        #endregion Commands

        #region Properties
        public string ImgPath
        {
            get { return _imgPath; }
            set
            {
                _imgPath = value;
                RaisePropertyChanged(() => ImgPath);
            }
        }
        public string Invitation
        {
            get { return _invitation; }
            set
            {
                _invitation = value;
                RaisePropertyChanged(() => Invitation);
            }
        }
        public string SelectedPicture
        {
            get { return _selectedPicture; }
            set
            {
				_selectedPicture = value;
                RaisePropertyChanged(() => SelectedPicture);

                // A null or empty path only updates the property. Any other path is saved as the
                // background, announced through the messenger, and the screen is closed. Because
                // saving happens before publishing, listeners that read
                // Settings.SavedBackgroundPictures see the new path.
                if (!string.IsNullOrEmpty(_selectedPicture))
                {
                    Settings.SavedBackgroundPictures = _selectedPicture;
                    MessengerService.Publish(new SaveBackgroundMessage(this));

                    NavigationService.getInstance().Close<BackgroundViewModel>(this);
                }
            }
        }
        /// <summary>
        /// Filled once in the constructor; setting it again raises a change notification for bound
        /// lists.
        /// </summary>
        public List<string> PictureList
        {
            get { return _pictureList; }
            set
            {
                _pictureList = value;
                RaisePropertyChanged(() => PictureList);
            }
        }
        public Dictionary<string, string> AndroidPictureList
        {
            get { return _androidPictureList; }
            set
            {
                _androidPictureList = value;
                RaisePropertyChanged(() => AndroidPictureList);
            }
        }
        #endregion Properties
    }
}
