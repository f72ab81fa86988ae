/*
 * Shows the details of one gate-control entry that was passed in as JSON. MvvmCross calls Prepare
 * with the navigation parameters before Initialize. Prepare therefore only stores them, and
 * Initialize deserializes NewButtonJson into NewButton, which raises a change notification for the
 * bound view. Cancel clears IsActiveDetailsViewModel and then closes this view model through the
 * navigation service singleton.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using GateControl.InitParams;
using GateControl.Models;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;
using Newtonsoft.Json;

namespace GateControl.ViewModels
{
    public class GateControlDetailsViewModel : MainViewModel<InitParameters>
    {
        #region Fild
        private InitParameters _initialParameter;
        private NewButtonItem _newButton;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="param">param</param>
        public GateControlDetailsViewModel(IViewModelParams param) : base(param)
        {
            //Load Resource text
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
        }

        #endregion

        #region Overriden methods

        public override void Prepare(InitParameters parameter)
        {
            // Initialize reads this field later, so it must hold a non-null parameter by the time
            // Initialize runs.
            _initialParameter = parameter;
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // The base initialization is awaited first, so the entry is only deserialized once
            // base setup has finished.
            Init(_initialParameter.NewButtonJson);
        }

        #endregion

        #region Method

        /// <summary>
        /// Init data
        /// </summary>
        /// <param name="newButton">newButton</param>
        public void Init(string newButton)
        {
            // A null JSON string leaves NewButton unchanged, which is null unless it was set
            // earlier.
            if (newButton != null)
            {
                NewButton = JsonConvert.DeserializeObject<NewButtonItem>(newButton);
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// Cancel command
        /// </summary>
        public override MvxCommand CancelCommand
        {
            get { return new MvxCommand(CancelExecute); }
        }

        //Cancel method
        private void CancelExecute()
        {
            // The flag is cleared before Close, so anything that checks it after the close sees
            // this view model as inactive.
            IsActiveDetailsViewModel = false;
            NavigationService.getInstance().Close(this);
        }

        #endregion

        #region Property

        /// <summary>
        /// New button property
        /// </summary>
        public NewButtonItem NewButton
        {
            get
            {
                return _newButton;
            }
            set
            {
                // The change notification is raised on every set, even if the same item is
                // assigned again.
                _newButton = value;
                RaisePropertyChanged(() => NewButton);
            }
        }
        #endregion
    }
}
