/*
 * Drives the timer-control screen, listing timer controls downloaded for the selected gate
 * controller and offering connect, new, edit and delete. The constructor loads language and theme,
 * fills labels, subscribes to messenger messages that update text, theme, controller list,
 * selection and timer list, and zeroes TellService's downloaded counter. ConnectExecute runs
 * GetTimerControls on a background task, which checks permission through TellService and merges
 * downloads into TimerControlList by Name. TellService.ActProblemText is shared error state read
 * after service calls and cleared afterwards.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;

using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

using GateControl.Services;
using GateControl.Messages;
using GateControl.Enums;

namespace GateControl.ViewModels
{
    using Models;
	using ViewModels.Bases;

    using InitParams;
    using Newtonsoft.Json;
    using System.Threading.Tasks;
    using Mvx = MvvmCross.Mvx;
    using Utils;

	public class TimerControlViewModel : MainViewModel<InitParameters>
	{
		#region Fields

	    /// <summary>
	    /// Each subscription token is kept in a field because MvvmCross messenger subscriptions are
	    /// weak by default, and a dropped token lets its handler be collected.
	    /// </summary>
	    private MvxSubscriptionToken _token;
        private MvxSubscriptionToken _refreshToken;
        private MvxSubscriptionToken _tokenDesign;
        private MvxSubscriptionToken _tokenEnabled;
	    private MvxSubscriptionToken _tokenSelectGateControl;
        private MvxSubscriptionToken _tokenAddList;

	    /// <summary>
	    /// Set to -1 when no controllers are saved, otherwise taken from
	    /// SelectedGateControlMessage.
	    /// </summary>
	    private int _selectedGateIndex;
	    private NewButtonItem _selectedItem;
	    private  string _connect;
        private string _new;
        private string _edit;
        private string _delete;
        private TimerControlItem _selectedTimerControlItem;
        private ObservableCollection<TimerControlItem> _timerControlList;
	    private ObservableCollection<NewButtonItem> _gcList;

        #endregion

        #region Constructor

        /// <summary>
        /// Resources for the saved language are loaded before InitializeText, so the first labels
        /// are read after that load.
        /// </summary>
        public TimerControlViewModel(IViewModelParams param)
			: base(param)
		{
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
            Theme(Settings.SavedTheme);
            //
            InitializeText();
            //
            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMessage>(message =>
            {
                Refresh();
            });

            _tokenDesign = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ChangeThemeMessage>(message =>
            {
                RefreshDesign();
            });

		    // With no saved controllers, GcList stays null and only the index is set to -1.
		    if (Settings.SavedNewButtonList.Count > 0) //van mar mentett gc
		    {
		        GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
		    }
            else // nincs mentett gc
            {
                SelectedGateIndex = -1;
            }

            // Builds a new collection from the saved settings each time, so bindings receive a new
            // reference rather than an in-place change.
            _refreshToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMainScreenListMessage>(message =>
            {
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            });

            // Clears both the list and the selected timer, leaving the screen as if nothing had
            // been downloaded.
            _tokenEnabled = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ListEmptyMessage>(message =>
            {
                TimerControlList = null;
                SelectedTimerControlItem = null;
            });

            // Sets index and controller but leaves TimerControlList as it is, unlike
            // SelectedGcItemExecute, which clears it.
            _tokenSelectGateControl = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SelectedGateControlMessage>(message =>
            {
                SelectedGateIndex = message.Index;
                SelectedItem = message.SelectedGc;
            });

            // Runs on the main thread because it changes a collection bound to the UI. When IsEdit
            // is true the item is appended, creating the list if it is null. Otherwise the item
            // with the same Name is replaced, and nothing happens if the list is null, empty or
            // has no match.
            _tokenAddList = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AddTimerListMessage>(message =>
            {
                InvokeOnMainThread(() =>
                {
                    if (message.IsEdit)//ha edit akkor add
                    {
                        if (TimerControlList == null)
                        {
                            TimerControlList = new ObservableCollection<TimerControlItem>
                            {
                                message.TimerItem
                            };
                        }
                        else
                        {
                            TimerControlList.Add(message.TimerItem);
                        }
                    }
                    else//ha insert akkor masolas a listaban
                    {
                        if (TimerControlList != null && TimerControlList.Count > 0)
                        {
                            // SingleOrDefault throws if more than one item in the list has this
                            // Name, so names are expected to be unique here.
                            var item = TimerControlList.SingleOrDefault(x => x.Name == message.TimerItem.Name);

                            if (item != null)
                            {
                                // Remove then Insert at the saved index keeps the item's position:
                                // for [A,B,C] and a new B, index is 1, removal gives [A,C], and
                                // insertion gives [A,B',C].
                                var index = TimerControlList.IndexOf(item);
                                TimerControlList.Remove(item);
                                TimerControlList.Insert(index, message.TimerItem);
                            }
                        }
                    }
                });
            });
            //
            InitializeDesign();

            // Starts each screen with the downloaded counter at zero, the same reset
            // ConnectExecute does when it discards a full list.
            TellService.SetTimeControlsNumberOfDownloaded(0);
        }

        #endregion

        #region Metods

        /// <summary>
        /// Reapplies the saved theme before rebuilding the design so InitializeDesign works with
        /// the new theme.
        /// </summary>
        private void RefreshDesign()
        {
            Theme(Settings.SavedTheme);
            InitializeDesign();
        }

        /// <summary>
        /// Reacts to RefreshMessage by reloading only the labels; theme changes go through
        /// RefreshDesign.
        /// </summary>
        private void Refresh()
        {
            InitializeText();
        }

        /// <summary>
        /// Each label comes from SharedTextSource by key, so a language change takes effect only
        /// when this runs again.
        /// </summary>
        private void InitializeText()
        {
            New = SharedTextSource.GetText("New");
            Edit = SharedTextSource.GetText("Edit");
            Delete = SharedTextSource.GetText("Delete");
            Connect = SharedTextSource.GetText("ConnectTimerControl");
        }

        #endregion

        #region Commands

        /// <summary>
        /// The expression-bodied property builds a new MvxCommand on every read.
        /// </summary>
        public override MvxCommand ConnectCommand => new MvxCommand(ConnectExecute);

        /// <summary>
        /// A list that is already full is discarded before downloading again, while a partial list
        /// is kept so GetTimerControls appends only missing names.
        /// </summary>
        private void ConnectExecute()
        {
            if (TimerControlList != null)
            {
                // ha a soft mar betoltotte a teljes listat akkor nullazzuk a listat hogy ujat tolteson
                // de csak akkor mikor nem vagyunk megint a ugyanon a vezerlon
                if (TellService.GetAllItemTimeControls() <= TimerControlList.Count)
                {
                    // For example, with 10 controls in total and 10 in the list the list is nulled
                    // and the counter reset; with 6 in the list it is kept.
                    TimerControlList = null;
                    TellService.SetTimeControlsNumberOfDownloaded(0);
                }
            }

            // The progress bar is shown on the main thread and the network work runs on a
            // background task. Every branch hides the progress bar, and ActProblemText is cleared
            // whatever the outcome.
            InvokeOnMainThread(() =>
            {
                DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));

                Task.Factory.StartNew(() =>
                {
                    if (NetworkService.CheckInternet() != NetworkEnum.None) // ha van internetem 
                    {
                        // With no controller selected the progress bar is simply hidden and
                        // nothing is downloaded.
                        if (SelectedItem != null)
                        {
                            GetTimerControls(); //Vigyük le a timerit
                            DialogService.HideProgressBar();
                        }
                        else
                        {
                            DialogService.HideProgressBar();
                        }
                    }
                    else // nincs internetem
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                        DialogService.HideProgressBar();
                    }
                    TellService.ActProblemText = string.Empty;
                });
            });
        }

        /// <summary>
        /// Runs on the background task started by ConnectExecute. SelectedItem is replaced by the
        /// result of GetPermission, and its flags pick the branch: IsMeniVisible false leads to the
        /// permission handling at the end, IsSuccessfulLoginToGC false to an error dialog, and
        /// otherwise timers are downloaded.
        /// </summary>
        private void GetTimerControls()
        {

            SelectedItem = TellService.GetPermission(SelectedItem);
            if (SelectedItem.IsMeniVisible)
            {
                if (!SelectedItem.IsSuccessfulLoginToGC)
                {

                    // The error code is compared with each enum value written as its integer
                    // string, and the code is appended in brackets to the authentication message.
                    if (TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRDEVID).ToString() || TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRCAUTH).ToString())
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("AuthenticationProblem") + " (" + TellService.ActErrorCodeStrText + ")");
                    }
                    else
                    {
                        // Other login failures show StCd304 only when the connection status
                        // differs from the StCdList0a text; when they match, no dialog is shown.
                        if (SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0a") != SelectedItem.StatusInfoGCConnection)
                        {
                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("StCd304"));
                        }
                    }
                }
                else
                {
                    var tList = new ObservableCollection<TimerControlItem>(TellService.GetTimeControl(SelectedItem));

                    if (TimerControlList != null)
                    {
                        if (TimerControlList.Count > 0)
                        {
                            // Merging is done on the main thread because the list is bound.
                            // Downloads whose Name is already present are skipped: [A,B] plus a
                            // download of [B,C] gives [A,B,C]. PropertyChanged is raised once
                            // after the loop.
                            InvokeOnMainThread(() =>
                            {
                                foreach (var item in tList)
                                {
                                    var isFind = TimerControlList.Where(timecontrol => timecontrol.Name == item.Name)
                                        .FirstOrDefault() != null;
                                    if (!isFind)
                                    {
                                        TimerControlList.Add(item);
                                    }
                                }
                                RaisePropertyChanged(() => TimerControlList);
                            });
                        }
                        else
                        {
                            // GroupBy with First keeps the first item for each Name in download
                            // order, so a download of [A,B,A'] gives [A,B].
                            var result = tList.GroupBy(timecontrol => timecontrol.Name).Select(group => group.First());
                            TimerControlList = new ObservableCollection<TimerControlItem>(result);
                        }
                    }
                    else
                    {
                        var result1 = tList.GroupBy(timecontrol => timecontrol.Name).Select(group => group.First());
                        TimerControlList = new ObservableCollection<TimerControlItem>(result1);
                    }

                    // The empty-list notice is skipped when the action was cancelled, and the
                    // progress bar is hidden first so it does not stay over the dialog.
                    if (TimerControlList != null && TimerControlList.Count == 0 && !IsCancelExecute)
                    {
                        DialogService.HideProgressBar();
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("GcEmptyTimerControl"));
                    }
                }
            }
            else
            {
                // Reached when permission leaves IsMeniVisible false. A pending ActProblemText is
                // shown and cleared; otherwise the generic permission text is shown and
                // InvalidRuleMessage is published with the current SelectedItem.
                DialogService.HideProgressBar();

                if (!IsCancelExecute)
                {
                    if (!string.IsNullOrEmpty(TellService.ActProblemText))
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                        TellService.ActProblemText = string.Empty;
                    }
                    else
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("PermissionText"));

                        MessengerService.Publish(new InvalidRuleMessage(this, NavigationEnum.Close, DirectionEnum.Left, 0, SelectedItem));
                    }
                }
            }
        }

        /// <summary>
        /// Changing controller clears the timer list and its selection, so items from the previous
        /// controller are not shown against the new one.
        /// </summary>
        public MvxCommand<NewButtonItem> SelectedGcItemCommand => new MvxCommand<NewButtonItem>(SelectedGcItemExecute);

        private void SelectedGcItemExecute(NewButtonItem item)
        {
            SelectedItem = item;
            TimerControlList = null;
            SelectedTimerControlItem = null;
        }

        public MvxCommand<TimerControlItem> SelectedItemCommand => new MvxCommand<TimerControlItem>(SelectedItemExecute);

        /// <summary>
        /// Only records the selection; Edit and Delete read it later.
        /// </summary>
        private void SelectedItemExecute(TimerControlItem item)
        {
            SelectedTimerControlItem = item;
            
        }

        public MvxCommand DeleteCommand => new MvxCommand(DeleteExecute);

        /// <summary>
        /// Checks the network first, then the selection. The iOS and other branches differ only in
        /// which confirm dialog they call, so a change to the delete flow has to be made in both.
        /// </summary>
        private void DeleteExecute()
        {
            if (NetworkService.CheckInternet() != NetworkEnum.None) // ha van internetem 
            {
                if (SelectedTimerControlItem != null)// ha van kivalasztva timercontrol
                {
                    if (CurrentPlatform == PlatformEnum.iOS)
                    {
                        InvokeOnMainThread(() =>
                        {
                            Task.Factory.StartNew(() =>
                            {
                                // The callback gets true when the user confirms. Then the progress
                                // bar is shown on the main thread and the delete runs on another
                                // task. ActProblemText takes precedence over the returned string;
                                // a non-empty return is appended to the failure text, and an empty
                                // one means success.
                                DialogService.ShowConfirmDialogBoxiOS(b =>
                                {
                                    if (b)
                                    {
                                        InvokeOnMainThread(() =>
                                        {
                                            DialogService.ShowProgressBar(SharedTextSource.GetText("DeleteText"));

                                            Task.Factory.StartNew(() =>
                                            {
                                                string delerteErrorMess = TellService.DeleteTimeControl(SelectedItem, SelectedTimerControlItem);

                                                if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                                {
                                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                    TellService.ActProblemText = string.Empty;
                                                }
                                                else
                                                {
                                                    if (delerteErrorMess != string.Empty)
                                                    {
                                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteuNSuccessfully") + delerteErrorMess);
                                                    }
                                                    else
                                                    {
                                                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteSuccessfully"));

                                                        InvokeOnMainThread(() =>
                                                        {
                                                            // Removal runs on the main thread because the list
                                                            // is bound, and SelectedTimerControlItem is read
                                                            // when the lambda runs.
                                                            TimerControlList.Remove(SelectedTimerControlItem);
                                                            SelectedTimerControlItem = null;
                                                        });
                                                    }
                                                }
                                                TellService.ActProblemText = string.Empty;
                                                DialogService.HideProgressBar();
                                            });
                                        });
                                    }
                                }, SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteConfirmText"),
                                    SharedTextSource.GetText("Confirm"), SharedTextSource.GetText("Cancel"));

                                // Runs as soon as the confirm call returns, clearing the problem
                                // text and hiding any progress bar on the main thread.
                                TellService.ActProblemText = string.Empty;
                                InvokeOnMainThread(() =>
                                {
                                    DialogService.HideProgressBar();
                                });
                            });
                        });
                    }
                    else
                    {
                        InvokeOnMainThread(() =>
                        {
                            Task.Factory.StartNew(() =>
                            {
                                // Same flow as the iOS branch, using the other platforms' confirm
                                // dialog.
                                DialogService.ShowConfirmDialogBox(b =>
                                {
                                    if (b)
                                    {
                                        InvokeOnMainThread(() =>
                                        {
                                            DialogService.ShowProgressBar(SharedTextSource.GetText("DeleteText"));

                                            Task.Factory.StartNew(() =>
                                            {
                                                // An empty returned string means the delete
                                                // succeeded; any other text is shown after the
                                                // failure message.
                                                string delerteErrorMess = TellService.DeleteTimeControl(SelectedItem, SelectedTimerControlItem);

                                                if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                                {
                                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                    TellService.ActProblemText = string.Empty;
                                                }
                                                else
                                                {
                                                    if (delerteErrorMess != string.Empty)
                                                    {
                                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteuNSuccessfully") + delerteErrorMess);
                                                    }
                                                    else
                                                    {
                                                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteSuccessfully"));

                                                        InvokeOnMainThread(() =>
                                                        {
                                                            TimerControlList.Remove(SelectedTimerControlItem);
                                                            SelectedTimerControlItem = null;
                                                        });
                                                    }
                                                }
                                                TellService.ActProblemText = string.Empty;
                                                DialogService.HideProgressBar();
                                            });
                                        });
                                    }
                                }, SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteConfirmText"),
                                    SharedTextSource.GetText("Confirm"), SharedTextSource.GetText("Cancel"));

                                // Runs as soon as the confirm call returns, as in the iOS branch.
                                TellService.ActProblemText = string.Empty;
                                InvokeOnMainThread(() =>
                                {
                                    DialogService.HideProgressBar();
                                });
                            });
                        });
                    }
                }
                else //nincs kivalasztva timercontrol
                {
                    // Clears ActProblemText even though no service call was made, so stale text is
                    // not shown by a later action.
                    DialogService.ShowDialogBox(SharedTextSource.GetText("DeleteHeader"), SharedTextSource.GetText("DeleteTimerText"));
                    TellService.ActProblemText = string.Empty;
                }
            }
            else //nincs internet
            {
                // The network check comes before the selection check, so without internet the
                // selection is not examined.
                DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                TellService.ActProblemText = string.Empty;
            }
        }

        public MvxCommand EditCommand => new MvxCommand(EditExecute);

        /// <summary>
        /// On iOS a message carrying the model type and the timer's Name is published before
        /// navigating. The timer and the controller are passed to the ETC view model as JSON
        /// strings in InitParameters.
        /// </summary>
        private void EditExecute()
        {
            if (SelectedTimerControlItem != null)// ha van kivalasztva timercontrol
            {
                if (CurrentPlatform == PlatformEnum.iOS)
                {
                    Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new iOSCellColorSetterMessage(this, ModelEnum.TimerControl, SelectedTimerControlItem.Name));
                }

                string serializedTimer = JsonConvert.SerializeObject(SelectedTimerControlItem);
                string serializedGc = JsonConvert.SerializeObject(SelectedItem);

                var param = new InitParameters
                {
                    Timer = serializedTimer,
                    GcItem = serializedGc
                };

                NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.ETC, param);
            }
            else //nincs kivalasztva timercontrol
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("EditHeader"), SharedTextSource.GetText("EditTimerText"));
            }
        }

		public MvxCommand NewCommand => new MvxCommand(NewExecute);

		/// <summary>
		/// The selection is cleared and Timer is an empty string, while EditExecute fills it with
		/// JSON; the controller is serialized the same way in both.
		/// </summary>
		private void NewExecute()
		{
		    SelectedTimerControlItem = null;

            string serializedGc = JsonConvert.SerializeObject(SelectedItem);

		    var param = new InitParameters
		    {
		        Timer = "",
		        GcItem = serializedGc
            };
            
            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.ETC, param);
		}

        #endregion

        #region Properties
        
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged;
        /// the other properties below behave the same way.
        /// </summary>
        public int SelectedGateIndex
        {
            get
            {
                return _selectedGateIndex;
            }

            set
            {
                _selectedGateIndex = value;

                RaisePropertyChanged(() => SelectedGateIndex);
            }
        }

        /// <summary>
        /// Replaced by the GetPermission result during GetTimerControls; Edit, New and Delete all
        /// use whatever value it holds at that moment.
        /// </summary>
        public NewButtonItem SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                _selectedItem = value;

                RaisePropertyChanged(() => SelectedItem);
            }
        }
        
        public string Connect
        {
            get
            {
                return _connect;
            }
            set
            {
                _connect = value;
                RaisePropertyChanged(() => Connect);
            }
        }

        public string New
        {
            get
            {
                return _new;
            }
            set
            {
                _new = value;
                RaisePropertyChanged(() => New);
            }
        }

        public string Edit
        {
            get
            {
                return _edit;
            }
            set
            {
                _edit = value;
                RaisePropertyChanged(() => Edit);
            }
        }

        public string Delete
        {
            get
            {
                return _delete;
            }
            set
            {
                _delete = value;
                RaisePropertyChanged(() => Delete);
            }
        }

        /// <summary>
        /// Null means no timer is selected; Edit and Delete check for it, and a successful delete
        /// sets it back to null.
        /// </summary>
        public TimerControlItem SelectedTimerControlItem
        {
            get
            {
                return _selectedTimerControlItem;
            }
            set
            {
                _selectedTimerControlItem = value;
                RaisePropertyChanged(() => SelectedTimerControlItem);
            }
        }

        /// <summary>
        /// Null and empty mean different things: null means nothing has been loaded, and
        /// GetTimerControls and the AddTimerListMessage handler treat the two cases differently. It
        /// is also assigned from the background task in GetTimerControls.
        /// </summary>
        public ObservableCollection<TimerControlItem> TimerControlList
        {
            get
            {
                return _timerControlList;
            }
            set
            {
                _timerControlList = value;
                RaisePropertyChanged(() => TimerControlList);
            }
        }

        /// <summary>
        /// Null until saved controllers exist, and replaced rather than changed in place whenever
        /// the saved list is refreshed.
        /// </summary>
        public ObservableCollection<NewButtonItem> GcList
        {
            get
            {
                return _gcList;
            }
            set
            {
                _gcList = value;
                RaisePropertyChanged(() => GcList);
            }
        }

	    #endregion
	}
}
