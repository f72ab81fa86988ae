/*
 * Picks the first screen to open after the splash from saved settings, checking in this order: a
 * saved push containing the newRegistration marker, then a saved password, then the first-run
 * flag, and otherwise the gate registration screen. In the push branch, the push text is parsed
 * into a user. The user is serialized into InitParameters and sent to the AODU screen from a
 * background task while a progress bar shows. The saved push is then cleared so a later call does
 * not handle it again.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;
using Newtonsoft.Json;

namespace GateControl.ViewModels
{
    public class ExtendedSplashViewModel : MainViewModel<InitParameters>
    {
        /// <summary>
        /// Loads the text resources for the saved language first, so SharedTextSource lookups such
        /// as the progress text return localized strings.
        /// </summary>
        public ExtendedSplashViewModel(IViewModelParams param) : base(param)
        {
            //Load Resource text
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
        }

        #region Methods

        /// <summary>
        /// Navigate to first view
        /// </summary>
        public void NavigateFirstView()
        {
            // Each branch below returns after navigating, so only the first matching case in the
            // order push, password, first run, registration takes effect.
            if (!String.IsNullOrEmpty(Settings.SavedPush))
            {
                if (Settings.SavedPush.Contains(PushEnum.newRegistration.ToString()))
                {
                    // PushHelper.SplitNewReg parses the saved push text into the user whose gate
                    // address, port and SIM id are used here.
                    UserListItem user = PushHelper.SplitNewReg(Settings.SavedPush);
                    NewButtonItem newButton = new NewButtonItem
                    {
                        IpAddress = user.GcIpAddress,
                        Port = user.GcPort,
                        SimId = user.GcSimId,
                        Password = "RP0"
                    };
                    // The progress bar is shown from the main-thread callback, while serialization
                    // and navigation run on a background task, and the bar is hidden again on the
                    // main thread.
                    InvokeOnMainThread((() =>
                    {
                        DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));
                        Task.Factory.StartNew((() =>
                        {
                            // Serializing string.Empty with Newtonsoft yields the JSON text of an
                            // empty string (two quote characters), not an empty C# string.
                            string item = JsonConvert.SerializeObject(string.Empty);
                            string userJson = JsonConvert.SerializeObject(user);
                            InitParameters initParameter = new InitParameters()
                            {
                                User = userJson,
                                GcItem = item
                            };
                            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.AODU, initParameter);
                            InvokeOnMainThread((() => DialogService.HideProgressBar()), true);
                        }));
                    }), true);

                    // This runs right after the work is queued, not after navigation ends; the
                    // task has already captured user, so clearing the setting does not affect it.
                    Settings.SavedPush = string.Empty;
                    return;
                }
            }

            // A non-empty saved password sends the user to the PW screen before the dashboard or
            // registration is considered.
            if (!string.IsNullOrEmpty(Settings.SavedPassword))
            {
                NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.PW);
                return;
            }

            //No first run - go to Dashboard
            if (!Settings.SavedFirstRun)
            {
                // SavedFirstRun being false means setup was done earlier, so the dashboard opens;
                // when it is true, control falls through to the GR registration screen.
                NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.DASH);
                return;
            }

            //Open Gate registration process
            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.GR);
        }

        #endregion

        #region Commands
        /// <summary>
        /// Add or delete user command
        /// </summary>
        public MvxCommand AddOrDeleteUserCommand
        {
            get
            {
                // Each read of the property returns a new MvxCommand bound to the same handler.
                return new MvxCommand(AddOrDeleteUserExecute);
            }
        }

        //Add or delete user method
        private void AddOrDeleteUserExecute()
        {
            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.AODU);
        }
        #endregion
    }
}
