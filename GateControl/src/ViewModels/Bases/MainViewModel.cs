/*
 * A base view model for the app's screens, generic over the parameter each screen receives on
 * navigation. The constructor that takes an IViewModelParams copies every service from that
 * bundle, resolves the running platform from the IoC container and then loads the saved theme and
 * background. Theme turns a ThemesEnum into the colors the views bind to, and most properties
 * raise change notification so bound views refresh. The nested ViewModelParams class gathers the
 * services into one object, so each subclass constructor needs only one argument.
 */
using System.Drawing;
using GateControl.Enums;
using GateControl.Services;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Localization;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace GateControl.ViewModels.Bases
{
    public class MainViewModel<InitParameters> : MvxViewModel<InitParameters>
    {
        /// <summary>
        /// These static fields belong to the closed generic type, so MainViewModel&lt;A&gt; and
        /// MainViewModel&lt;B&gt; each keep their own copy, while every instance of the same closed
        /// type shares one copy.
        /// </summary>
        public static bool load = false;
        public static bool isShowPasswordViewModel = false;
        public static int OpeningCounter = 0;

        // Theme
        private ThemesEnum _themes;
        private BackgroundEnum _appBackground;
        /// <summary>
        /// Being static, these two values are shared per closed generic type, but
        /// RaisePropertyChanged in their setters notifies only the instance whose setter ran; other
        /// instances see the new value only when a binding reads it again.
        /// </summary>
        private static bool _isCancelExecute;
        private static bool _isActiveDetailsViewModel;

        // Visibility
        private bool _isMenuVisible = false;
        private bool _isVisibleGcSpinner = false;

        // Farben
        private Color _menuTextColor;
        private Color _buttonBackgroundColor;

        // Commands
        public virtual MvxCommand CancelCommand { get; set; }
        public virtual MvxCommand ConnectCommand { get; set; }

        /// <summary>
        /// A new binder is built on every read, and it is keyed by the runtime type name, so each
        /// subclass resolves text from its own section while SharedTextSource reads the common
        /// "Shared" section.
        /// </summary>
        public IMvxLanguageBinder TextSource => new MvxLanguageBinder("GateControl", GetType().Name);
        public IMvxLanguageBinder SharedTextSource => new MvxLanguageBinder("GateControl", "Shared");

        protected IDialogService DialogService { get; set; }
        protected ISmsService SmsService { get; set; }
        protected IMvxMessenger MessengerService { get; set; }
        protected MvvmCross.Plugin.JsonLocalization.IMvxTextProviderBuilder Builder { get; set; }
        protected ITellService TellService { get; set; }
        protected ILongPollService LongPollService { get; set; }
        protected IAes128Service Aes128Service { get; set; }
        protected INetworkService NetworkService { get; set; }
        protected IPushNotificationService PushNotificationService { get; set; }
        /// <summary>
        /// Set only by the parameterised constructor; a private setter keeps subclasses from
        /// changing it afterwards.
        /// </summary>
        protected PlatformEnum CurrentPlatform { get; private set; }
        protected ISocketCommunicationService SocketCommunicationService { get; set; }

        /// <summary>
        /// This constructor sets no services and skips InitializeDesign, so every service property
        /// stays null and Themes and AppBackground keep their enum defaults.
        /// </summary>
        public MainViewModel()
        {
        }

        /// <summary>
        /// Screens that take no parameter keep this; the others override it to store theirs.
        /// </summary>
        public override void Prepare(InitParameters parameter)
        {
        }

        public MainViewModel(IViewModelParams viewModelParams)
        {
            DialogService = viewModelParams.DialogService;
            MessengerService = viewModelParams.MessengerService;
            Builder = viewModelParams.Builder;
            SmsService = viewModelParams.SmsService;
            TellService = viewModelParams.TellService;
            LongPollService = viewModelParams.LongPollService;
            Aes128Service = viewModelParams.Aes128Service;
            PushNotificationService = viewModelParams.PushNotificationService;
            NetworkService = viewModelParams.NetworkService;
            // Resolve is called at construction time, so IPlatform must be registered in the
            // container before any view model built this way is created.
            CurrentPlatform = Mvx.IoCProvider.Resolve<IPlatform>().ActivePlatform();
            SocketCommunicationService = viewModelParams.SocketCommunicationService;
            // This runs last, after all services are assigned, so a subclass can rely on the
            // services already being set once its own constructor body runs.
            InitializeDesign();
        }

        /// <summary>
        /// Only the enum values are loaded from Settings here; no colors are set, so MenuTextColor
        /// and the other colors stay at their defaults until Theme is called.
        /// </summary>
        public void InitializeDesign()
        {
            IsVisibleGcSpinner = false;
            Themes = Settings.SavedTheme;
            AppBackground = Settings.SavedBackgroundTheme;
        }
        /// <summary>
        /// Only MenuTextColor and ButtonBackgroundColor vary between cases, and Red uses the same
        /// value for both; the three menu colors are identical in every case. FromArgb with three
        /// components yields a fully opaque color. A value that matches no case leaves every color
        /// as it was.
        /// </summary>
        public void Theme(ThemesEnum theme)
        {
            switch (theme)
            {
                case ThemesEnum.Green:
                    MenuTextColor = Color.FromArgb(160, 215, 74);
                    ButtonBackgroundColor = Color.FromArgb(133, 160, 90);

                    // These three properties are plain auto-properties, so assigning them here
                    // sends no change notification to bound views.
                    MenuBackgroundColor = Color.FromArgb(26, 30, 39);
                    MenuCenterBackgroundColor = Color.FromArgb(30, 39, 48);
                    MenuHeaderColor = Color.FromArgb(26, 30, 39);
                    break;
                case ThemesEnum.Purple:
                    MenuTextColor = Color.FromArgb(199, 22, 225);
                    ButtonBackgroundColor = Color.FromArgb(134, 63, 145);

                    MenuBackgroundColor = Color.FromArgb(26, 30, 39);
                    MenuCenterBackgroundColor = Color.FromArgb(30, 39, 48);
                    MenuHeaderColor = Color.FromArgb(26, 30, 39);
                    break;
                case ThemesEnum.Orange:
                    MenuTextColor = Color.FromArgb(248, 165, 6);
                    ButtonBackgroundColor = Color.FromArgb(175, 134, 56);
                    MenuBackgroundColor = Color.FromArgb(26, 30, 39);
                    MenuCenterBackgroundColor = Color.FromArgb(30, 39, 48);
                    MenuHeaderColor = Color.FromArgb(26, 30, 39);
                    break;
                case ThemesEnum.Red:
                    MenuTextColor = Color.FromArgb(204, 0, 51);
                    ButtonBackgroundColor = Color.FromArgb(204, 0, 51);
                    MenuBackgroundColor = Color.FromArgb(26, 30, 39);
                    MenuCenterBackgroundColor = Color.FromArgb(30, 39, 48);
                    MenuHeaderColor = Color.FromArgb(26, 30, 39);
                    break;
            }
        }

        /// <summary>
        /// The setter raises a notification on every assignment, even when the value does not
        /// change, and it does not call Theme, so changing it alone leaves the colors unchanged.
        /// </summary>
        public ThemesEnum Themes
        {
            get { return _themes; }
            set
            {
                _themes = value;
                RaisePropertyChanged(() => Themes);
            }
        }

        /// <summary>
        /// The setter raises a notification on every assignment, including one that repeats the
        /// current value.
        /// </summary>
        public BackgroundEnum AppBackground
        {
            get { return _appBackground; }
            set
            {
                _appBackground = value;
                RaisePropertyChanged(() => AppBackground);
            }
        }

        public bool IsCancelExecute
        {
            get => _isCancelExecute;
            set
            {
                _isCancelExecute = value;
                RaisePropertyChanged(() => IsCancelExecute);
            }
        }

        public bool IsActiveDetailsViewModel
        {
            get => _isActiveDetailsViewModel;
            set
            {
                _isActiveDetailsViewModel = value;
                RaisePropertyChanged(() => IsActiveDetailsViewModel);
            }
        }

        public bool IsMenuVisible
        {
            get => _isMenuVisible;
            set
            {
                _isMenuVisible = value;
                RaisePropertyChanged(() => IsMenuVisible);
            }
        }

        public bool IsVisibleGcSpinner
        {
            get => _isVisibleGcSpinner;
            set
            {
                _isVisibleGcSpinner = value;
                RaisePropertyChanged(() => IsVisibleGcSpinner);
            }
        }

        /// <summary>
        /// The value is read from Settings on each get and has no backing field or notification, so
        /// a view sees a changed saved background only when it reads this property again.
        /// </summary>
        public BackgroundEnum DialogTheme => Settings.SavedBackgroundTheme;

        public Color MenuTextColor
        {
            get => _menuTextColor;
            set
            {
                _menuTextColor = value;
                RaisePropertyChanged(() => MenuTextColor);
            }
        }

        public Color ButtonBackgroundColor
        {
            get => _buttonBackgroundColor;
            set
            {
                _buttonBackgroundColor = value;
                RaisePropertyChanged(() => ButtonBackgroundColor);
            }
        }

        /// <summary>
        /// Unlike MenuTextColor and ButtonBackgroundColor, these three raise no change
        /// notification, so a view shows a new value only after it reads the property again.
        /// </summary>
        public Color MenuBackgroundColor { get; set; }

        public Color MenuCenterBackgroundColor { get; set; }

        public Color MenuHeaderColor { get; set; }
        

        /// <summary>
        /// An immutable holder for the services a view model needs; values, including nulls, pass
        /// through unchecked and unchanged to the MainViewModel constructor.
        /// </summary>
        public class ViewModelParams : IViewModelParams
        {
            private readonly IDialogService _dialogService;
            private readonly ISmsService _smsService;
            private readonly IMvxMessenger _messengerService;
            private readonly MvvmCross.Plugin.JsonLocalization.IMvxTextProviderBuilder _builder;
            private readonly ITellService _tellService;
            private readonly ILongPollService _longPollService;
            private readonly IAes128Service _aes128Service;
            private readonly INetworkService _networkService;
            private readonly IPushNotificationService _pushNotificationService;
            private readonly ISocketCommunicationService _socketCommunicationService;

            /// <summary>
            /// The parameter order differs from the field order: pushNotificationService comes
            /// before networkService, so callers passing arguments by position must follow this
            /// signature.
            /// </summary>
            public ViewModelParams(IDialogService dialogService, IMvxMessenger messenger,
                MvvmCross.Plugin.JsonLocalization.IMvxTextProviderBuilder builder, ISmsService smsService,
                ITellService tellService, ILongPollService longPollService, IAes128Service aes128Service,
                IPushNotificationService pushNotificationService, INetworkService networkService,
                ISocketCommunicationService socketCommunicationService)
            {
                _dialogService = dialogService;
                _messengerService = messenger;
                _builder = builder;
                _networkService = networkService;
                _smsService = smsService;
                _tellService = tellService;
                _longPollService = longPollService;
                _aes128Service = aes128Service;
                _pushNotificationService = pushNotificationService;
                _socketCommunicationService = socketCommunicationService;
            }

            /// <summary>
            /// Each getter returns the field stored by the constructor; no getter creates or
            /// resolves a service itself.
            /// </summary>
            public IDialogService DialogService => _dialogService;
            public IPushNotificationService PushNotificationService => _pushNotificationService;

            public IMvxMessenger MessengerService => _messengerService;

            public MvvmCross.Plugin.JsonLocalization.IMvxTextProviderBuilder Builder => _builder;

            public ISmsService SmsService => _smsService;

            public ITellService TellService => _tellService;

            public ILongPollService LongPollService => _longPollService;

            public IAes128Service Aes128Service => _aes128Service;

            public INetworkService NetworkService => _networkService;

            public ISocketCommunicationService SocketCommunicationService => _socketCommunicationService;
        }
    }

    
}
