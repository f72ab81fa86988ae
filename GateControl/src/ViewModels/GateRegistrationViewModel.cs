/*
 * Offers the ways to start registering a gate and a shortcut to the dashboard. The constructor
 * loads the language resources, applies the saved theme, hides the instructions panel, and enables
 * SMS registration only if NetworkService.CheckSim reports a SIM. The help command toggles the
 * instructions panel. Each of the other commands opens a single screen through the
 * NavigationService singleton: IR for internet registration, SR for SMS, CV for the video test,
 * and DASH through OpenMain.
 */
using System.Linq.Expressions;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;

namespace GateControl.ViewModels
{
    /// <summary>
    /// Using for gate registration
    /// </summary>
    public class GateRegistrationViewModel : MainViewModel<InitParameters>
    {
        #region Fild
        /// <summary>
        /// Backs the instructions panel visibility, which the help command flips and the
        /// constructor starts at false.
        /// </summary>
        private bool _isVisibleInstructions;
        /// <summary>
        /// Set once at construction from the SIM check.
        /// </summary>
        private bool _isEnableSmsReg;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="param">param</param>
        public GateRegistrationViewModel(IViewModelParams param) : base(param)
        {
            //Load Resource text
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());

            //Theme
            Theme(Settings.SavedTheme);

            // Setting the value through the property, not the field, raises a change notification,
            // so a bound view starts with the panel hidden.
            IsVisibleInstructions = false;

            // CheckSim is evaluated only here, so if the SIM state changes while this view model
            // is alive, IsEnableSmsReg keeps its old value until a new instance is created.
            IsEnableSmsReg = NetworkService.CheckSim();
        }

        #endregion

        #region Method
        public void OpenMain()
        {
            // Opens the dashboard directly and skips the registration options.
            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH);
        }
        #endregion

        #region Commands
        /// <summary>
        /// Help command
        /// </summary>
        public MvxCommand HelpCommand
        {
            // Each read of the property creates a new MvxCommand bound to the same handler; the
            // other command getters below work the same way.
            get { return new MvxCommand(HelpExecute); }
        }

        //Help method
        private void HelpExecute()
        {
            // A toggle: a hidden panel becomes visible on the first tap and hidden again on the
            // next.
            IsVisibleInstructions = !IsVisibleInstructions;
        }

        /// <summary>
        /// Internet reg command
        /// </summary>
        public MvxCommand InternetRegCommand
        {
            get { return new MvxCommand(InternetRegExecute); }
        }

        //Internet reg method
        private void InternetRegExecute()
        {
            // Registration over the internet takes place on the IR screen; this view model passes
            // it no parameters.
            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.IR);
        }

        /// <summary>
        /// SMS reg command
        /// </summary>
        public MvxCommand SmsRegCommand
        {
            get { return new MvxCommand(SmsRegExecute); }
        }

        //SMS reg method
        private void SmsRegExecute()
        {
            // Opens the SR screen without checking IsEnableSmsReg here, so any block on SMS
            // registration without a SIM depends on the view binding that flag.
            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.SR);
        }

        /// <summary>
        /// Video test command
        /// </summary>
        public MvxCommand VideoTestCommand
        {
            get { return new MvxCommand(VideoTestExecute); }
        }

        //Video test method
        private void VideoTestExecute()
        {
            // Opens the CV screen with no parameters.
            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.CV);
        }
        #endregion

        #region Property
        public bool IsVisibleInstructions
        {
            get
            {
                return _isVisibleInstructions;
            }
            set
            {
                _isVisibleInstructions = value;
                // Raises the notification even when the value has not changed, so views re-read
                // the value on every toggle.
                RaisePropertyChanged(() => IsVisibleInstructions);
            }
        }

        /// <summary>
        /// Sms enabled property
        /// </summary>
        public bool IsEnableSmsReg
        {
            get
            {
                return _isEnableSmsReg;
            }
            set
            {
                _isEnableSmsReg = value;
                // The view is expected to bind the SMS option's enabled state to this property.
                RaisePropertyChanged(() => IsEnableSmsReg);
            }
        }
        #endregion
    }
}
