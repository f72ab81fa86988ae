/*
 * Manages the global rules stored on one gate control. GcList is filled from the saved gate list,
 * the user selects a gate, and Connect downloads that gate's rules on a background task and merges
 * them into GlobalRuleList. New, Edit and Delete act on the chosen rule in SelectedGlobalRuleItem.
 * The constructor subscribes to six messenger messages that refresh text, theme, the gate list,
 * clear the rules, select a gate, or add or replace a rule. SelectedItem, GlobalRuleList and
 * SelectedGlobalRuleItem are shared by all these paths. TellService.ActProblemText is read after
 * service calls and reset to empty afterwards.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;

namespace GateControl.ViewModels
{
    /// <summary>
    /// Global rule view model
    /// </summary>
    public class GlobalRuleViewModel : MainViewModel<InitParameters>
    {
        #region Fild
        /// <summary>
        /// MvvmCross messenger subscriptions are weakly referenced by default, so each token is
        /// kept in a field to keep its subscription alive while this view model exists.
        /// </summary>
        private MvxSubscriptionToken _token;
        private MvxSubscriptionToken _refreshToken;
        private MvxSubscriptionToken _tokenDesign;
        private MvxSubscriptionToken _tokenEnabled;
        private MvxSubscriptionToken _tokenSelectGateControl;
        private MvxSubscriptionToken _tokenAddList;
        /// <summary>
        /// Set to -1 when no gates are saved; otherwise it is set from SelectedGateControlMessage.
        /// </summary>
        private int _selectedGateIndex;
        /// <summary>
        /// The gate whose rules are loaded, edited or deleted; GetGlobalRuls replaces it with the
        /// item returned by the permission check.
        /// </summary>
        private NewButtonItem _selectedItem;
        private string _connect;
        private string _new;
        private string _edit;
        private string _delete;
        /// <summary>
        /// The rule chosen for edit or delete; null means no rule is chosen, and Edit and Delete
        /// then show a prompt instead of acting.
        /// </summary>
        private V8GlobalRule _selectedGlobalRuleItem;
        /// <summary>
        /// Null means no rules are loaded for the current gate; Connect and GetGlobalRuls treat
        /// null and empty differently when merging.
        /// </summary>
        private ObservableCollection<V8GlobalRule> _globalRuleList;
        private ObservableCollection<NewButtonItem> _gcList;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor GlobalRuleViewModel for resolve
        /// </summary>
        /// <param name="param">param</param>
        public GlobalRuleViewModel(IViewModelParams param) : base(param)
        {
            //Load Resource text
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());

            //Theme
            Theme(Settings.SavedTheme);

            //Set text
            InitializeText();

            //Messager subscribe Refresh from languages
            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMessage>((message) =>
            {
                // After a language change, only the label texts are reloaded.
                Refresh();
            });

            //Messager subscribe Change theme
            _tokenDesign = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ChangeThemeMessage>((message) =>
            {
                // Reapplies the saved theme and the design when the theme changes.
                RefreshDesign();
            });

            //Set GateControl list
            if (Settings.SavedNewButtonList.Count > 0)
            {
                // Copies the saved gates into a new collection; when none are saved, GcList stays
                // null and the index is -1.
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            }
            else
            {
                SelectedGateIndex = -1;
            }

            //refresh gate list
            _refreshToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMainScreenListMessage>((message) =>
            {
                // Rebuilds the whole collection from settings on each refresh message, so bindings
                // see a new list instead of item-level changes.
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            });

            //Messager subscribe list empty
            _tokenEnabled = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ListEmptyMessage>((message) =>
            {
                // Clears both the rule list and the selection, so Edit and Delete find no rule to
                // act on until Connect runs again.
                GlobalRuleList = null;
                SelectedGlobalRuleItem = null;
            });

            //Messager subscribe Select Gate Control
            _tokenSelectGateControl = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SelectedGateControlMessage>((message) =>
            {
                // Another part of the app reports the selected gate; both index and item are taken
                // from the message, and the rule list is not cleared here.
                SelectedGateIndex = message.Index;
                SelectedItem = message.SelectedGc;
            });

            //Messager subscribe Add list
            _tokenAddList = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AddGlobalRuleListMessage>((message) =>
            {
                // The change runs on the main thread because changes to the ObservableCollection
                // notify the bound UI.
                InvokeOnMainThread(() =>
                {
                    // When IsEdit is true, the rule is appended and the list is created if it was
                    // null. When it is false, the rule with the same Uid is replaced at the same
                    // position; if there is no match, or the list is null or empty, nothing
                    // changes. For example, with [A, B, C] and a message carrying B's Uid, index 1
                    // is found and the list becomes [A, B', C].
                    if (message.IsEdit)
                    {
                        if (GlobalRuleList == null)
                        {
                            GlobalRuleList = new ObservableCollection<V8GlobalRule> { message.GlobalRuleItem };
                        }
                        else
                        {
                            GlobalRuleList.Add(message.GlobalRuleItem);
                        }
                    }
                    else
                    {
                        if (GlobalRuleList != null && GlobalRuleList.Count > 0)
                        {
                            // SingleOrDefault throws if two entries share the message's Uid, so
                            // Uids are expected to be unique within GlobalRuleList.
                            V8GlobalRule item = GlobalRuleList.SingleOrDefault(x => x.Uid == message.GlobalRuleItem.Uid);
                            if (item != null)
                            {
                                int index = GlobalRuleList.IndexOf(item);
                                // Removing and then inserting at the saved index keeps the rule in
                                // the same place in the bound list.
                                GlobalRuleList.Remove(item);
                                GlobalRuleList.Insert(index, message.GlobalRuleItem);
                            }
                        }
                    }
                });
            });
            InitializeDesign();
        }
        #endregion

        #region Method
        /// <summary>
        /// Refresh design method
        /// </summary>
        private void RefreshDesign()
        {
            // The theme is applied before the design is rebuilt, in the same order as in the
            // constructor.
            Theme(Settings.SavedTheme);
            InitializeDesign();
        }

        /// <summary>
        /// Refresh method
        /// </summary>
        private void Refresh()
        {
            InitializeText();
        }

        //Init Text method
        private void InitializeText()
        {
            // Reads the four button labels from the shared text source loaded for the current
            // language.
            New = SharedTextSource.GetText("New");
            Edit = SharedTextSource.GetText("Edit");
            Delete = SharedTextSource.GetText("Delete");
            Connect = SharedTextSource.GetText("ConnectGlobalRules");
        }
        #endregion

        #region Commands

        /// <summary>
        /// Connect command 
        /// </summary>
        public override MvxCommand ConnectCommand
        {
            // Overrides the base connect command, so a bound connect button fetches global rules
            // for this screen.
            get { return new MvxCommand(ConnectExecute); }
        }

        //Connect method
        private void ConnectExecute()
        {
            // If the list already holds at least as many rules as TellService reports in total,
            // the list and the download counter are reset so the fetch starts over. For example,
            // with a total of 5 and 5 loaded, the list is cleared; with 3 loaded, it is kept and
            // new rules are appended.
            if (GlobalRuleList != null)
            {
                //All device rules already downloaded
                if (TellService.GetAllItemGlobalRules() <= GlobalRuleList.Count)
                {
                    GlobalRuleList = null;
                    TellService.SetGlobalRulesNumberOfDownloaded(0);
                }
            }
            // The progress bar is shown from the main-thread callback, and the network check and
            // download run on a background task so the UI stays responsive.
            InvokeOnMainThread((() =>
            {
                DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));
                Task.Factory.StartNew(() => {
                //Check internet connekt NetworkEnum internet connect, None - no internet connect
                if (NetworkService.CheckInternet() != NetworkEnum.None)
                {
                    //Gate control elected
                    if (SelectedItem != null)
                    {
                        // The progress bar is hidden after the rules are fetched; with no gate
                        // selected, it is simply hidden without any message.
                        GetGlobalRuls();
                        DialogService.HideProgressBar();
                    }
                    else
                    {
                        DialogService.HideProgressBar();
                    }
                }
                else
                {
                    // Without an internet connection, a dialog is shown and the gate is never
                    // contacted.
                    DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                    DialogService.HideProgressBar();
                }
                // The problem text is reset after every attempt, so a later operation does not
                // show an old message.
                TellService.ActProblemText = String.Empty;
                });
            }), true);
        }

        /// <summary>
        /// Get global rules from Gate control
        /// </summary>
        private void GetGlobalRuls()
        {
            //Check permission
            SelectedItem = TellService.GetPermission(SelectedItem);
            // GetPermission returns an updated gate item that replaces SelectedItem; IsMeniVisible
            // decides whether rules can be fetched at all.
            if (SelectedItem.IsMeniVisible)
            {
                if (!SelectedItem.IsSuccessfulLoginToGC)
                {
                    // The stored error code is compared with the text form of two status codes; a
                    // match shows an authentication dialog with the code appended in parentheses.
                    if (TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRDEVID).ToString() || TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRCAUTH).ToString())
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("AuthenticationProblem") + " (" + TellService.ActErrorCodeStrText + ")");
                    }
                    else
                    {
                        // For any other login failure, StCd304 is shown only when the gate's
                        // connection status differs from the StCdList0a text.
                        if (SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0a") != SelectedItem.StatusInfoGCConnection)
                        {
                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("StCd304"));
                        }
                    }
                }
                else
                {
                    // Downloads the gate's rules once and copies them into a collection used by
                    // all three merge branches below.
                    ObservableCollection<V8GlobalRule> grList = new ObservableCollection<V8GlobalRule>(TellService.GetGlobalRules(SelectedItem));
                    if (GlobalRuleList != null)
                    {
                        // An existing non-empty list is extended, not replaced: only rules whose
                        // Uid is not yet present are appended, on the main thread. For example,
                        // loaded Uids {1, 2} and fetched {2, 3} give {1, 2, 3}. A fetched
                        // duplicate is skipped as well, because the list is checked again after
                        // each Add.
                        if (GlobalRuleList.Count > 0)
                        {
                            InvokeOnMainThread(() =>
                            {
                                foreach (var item in grList)
                                {
                                    V8GlobalRule listItem = GlobalRuleList.Where(globalrule => globalrule.Uid == item.Uid).FirstOrDefault();
                                    if (listItem == null)
                                    {
                                        GlobalRuleList.Add(item);
                                    }
                                }
                                // The whole-list notification is raised explicitly because the
                                // collection instance itself did not change.
                                RaisePropertyChanged(() => GlobalRuleList);
                            }, true);
                        }
                        else
                        {
                            // For an empty list, the fetched rules are grouped by Uid and the
                            // first of each group is kept in fetched order; for example, [A(1),
                            // B(2), C(1)] becomes [A, B].
                            var distinctGlobalRule = from gr in grList
                                                     group gr by gr.Uid into grGroup
                                                     select grGroup.First();
                            GlobalRuleList = new ObservableCollection<V8GlobalRule>(distinctGlobalRule);
                        }
                    }
                    else
                    {
                        var distinctGlobalRule = from gr in grList
                                                 group gr by gr.Uid into grGroup
                                                 select grGroup.First();
                        GlobalRuleList = new ObservableCollection<V8GlobalRule>(distinctGlobalRule);
                    }

                    // The empty-gate notice is shown only when the user has not cancelled;
                    // IsCancelExecute comes from the base class.
                    if (GlobalRuleList != null && GlobalRuleList.Count == 0 && !IsCancelExecute)
                    {
                        DialogService.HideProgressBar();
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("GcEmptyGlobalRule"));
                    }
                }
            }
            else
            {
                // Without permission, a message from TellService is shown if one is pending.
                // Otherwise a generic permission text is shown, and InvalidRuleMessage is
                // published with the gate so other listeners can react.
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
        /// Selected Gate Contorl command
        /// </summary>
        public MvxCommand<NewButtonItem> SelectedGcItemCommand
        {
            get { return new MvxCommand<NewButtonItem>(SelectedGcItemExecute); }
        }

        //Selected Gate Control item method
        private void SelectedGcItemExecute(NewButtonItem item)
        {
            //Dispose not empty list
            SelectedItem = item;
            // Switching gates drops the previous gate's rules and selection, so the next Connect
            // starts from a null list and takes the dedupe-and-replace path.
            GlobalRuleList = null;
            SelectedGlobalRuleItem = null;
        }

        /// <summary>
        /// Selected global rule command
        /// </summary>
        public MvxCommand<V8GlobalRule> SelectedItemCommand
        {
            get { return new MvxCommand<V8GlobalRule>(SelectedItemExecute); }
        }

        //Selected global rule method
        private void SelectedItemExecute(V8GlobalRule item)
        {
            // Stores the tapped rule for later use by Edit and Delete.
            SelectedGlobalRuleItem = item;
        }

        /// <summary>
        /// Delete command
        /// </summary>
        public MvxCommand DeleteCommand
        {
            get { return new MvxCommand(DeleteExecute); }
        }

        //Delete method
        private void DeleteExecute()
        {
            // Checks run in this order: internet, then a selected rule, then a confirmation dialog
            // that differs by platform. Each failed check shows a dialog and resets the problem
            // text.
            if (NetworkService.CheckInternet() != NetworkEnum.None)
            {
                if (SelectedGlobalRuleItem != null)
                {
                    // The iOS branch and the other branch differ only in which confirm dialog
                    // method is called; the delete steps after confirmation are the same.
                    if (CurrentPlatform == PlatformEnum.iOS)
                    {
                        InvokeOnMainThread(() =>
                        {
                        //Delete global rule 
                        Task.Factory.StartNew(() => {
                            // The callback receives true when the user confirms; on false, nothing
                            // is deleted.
                            DialogService.ShowConfirmDialogBoxiOS((b =>
                            {
                                if (b)
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        //Pop confirm
                                        DialogService.ShowProgressBar(SharedTextSource.GetText("DeleteText"));
                                        Task.Factory.StartNew((() =>
                                        {
                                            // An empty result string means the delete succeeded;
                                            // any other text is appended to the failure message. A
                                            // pending ActProblemText is checked before the result
                                            // and takes precedence.
                                            string result = TellService.DeleteGlobalRule(SelectedItem, SelectedGlobalRuleItem);

                                            //Problem
                                            if (!String.IsNullOrEmpty(TellService.ActProblemText))
                                            {
                                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                TellService.ActProblemText = String.Empty;
                                            }
                                            else
                                            {
                                                if (result != string.Empty)
                                                {
                                                    //Delete unsuccessfully
                                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteuNSuccessfully") + result);
                                                }
                                                else
                                                {
                                                    //Delete successfully
                                                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteSuccessfully"));
                                                    InvokeOnMainThread(() =>
                                                    {
                                                        // The rule is removed from the bound collection only
                                                        // after the gate reports success, and on the main
                                                        // thread because the UI observes the collection.
                                                        GlobalRuleList.Remove(SelectedGlobalRuleItem);
                                                        SelectedGlobalRuleItem = null;
                                                    }, true);

                                                }
                                            }
                                            TellService.ActProblemText = string.Empty;
                                            DialogService.HideProgressBar();
                                        }));
                                    }, true);
                                }
                            }), SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteConfirmText"), SharedTextSource.GetText("Confirm"), SharedTextSource.GetText("Cancel"));

                            // Runs after the confirm call returns, outside the callback; it clears
                            // the problem text and hides any progress bar.
                            TellService.ActProblemText = string.Empty;
                            InvokeOnMainThread(() => { DialogService.HideProgressBar(); }, true);
                        });
                        }, true);
                    }
                    else
                    {
                        InvokeOnMainThread(() =>
                        {
                        //Delete global rule 
                        Task.Factory.StartNew(() => {
                            // Same flow as the iOS branch, using the generic confirm dialog.
                            DialogService.ShowConfirmDialogBox((b =>
                            {
                                if (b)
                                {
                                    InvokeOnMainThread(() =>
                                    {
                                        //Pop confirm
                                        DialogService.ShowProgressBar(SharedTextSource.GetText("DeleteText"));
                                        Task.Factory.StartNew((() =>
                                        {
                                            // The gate and rule are read when this task runs, so a
                                            // selection change made before then would change what
                                            // gets deleted.
                                            string result = TellService.DeleteGlobalRule(SelectedItem, SelectedGlobalRuleItem);

                                            //Problem
                                            if (!String.IsNullOrEmpty(TellService.ActProblemText))
                                            {
                                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                TellService.ActProblemText = string.Empty;
                                            }
                                            else
                                            {
                                                if (result != string.Empty)
                                                {
                                                    //Delete unsuccessfully
                                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteuNSuccessfully") + result);
                                                }
                                                else
                                                {
                                                    //Delete successfully
                                                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteSuccessfully"));
                                                    InvokeOnMainThread(() =>
                                                    {
                                                        GlobalRuleList.Remove(SelectedGlobalRuleItem);
                                                        SelectedGlobalRuleItem = null;
                                                    }, true);

                                                }
                                            }
                                            TellService.ActProblemText = string.Empty;
                                            DialogService.HideProgressBar();
                                        }));
                                    }, true);
                                }
                            }), SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteConfirmText"), SharedTextSource.GetText("Confirm"), SharedTextSource.GetText("Cancel"));

                            // As in the iOS branch, this cleanup runs after the confirm call
                            // returns.
                            TellService.ActProblemText = string.Empty;
                            InvokeOnMainThread(() => { DialogService.HideProgressBar(); }, true);
                        });
                        }, true);
                    }
                }
                else
                {
                    // No rule is selected, so a prompt is shown instead of a confirmation.
                    DialogService.ShowDialogBox(SharedTextSource.GetText("DeleteHeader"), SharedTextSource.GetText("DeleteGlobalRuleText"));
                    TellService.ActProblemText = string.Empty;
                }
            }
            else
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                TellService.ActProblemText = string.Empty;
            }
        }

        /// <summary>
        /// Edit global rule command
        /// </summary>
        public MvxCommand EditCommand
        {
            get { return new MvxCommand(EditExecute); }
        }

        //Edit global rule method
        private void EditExecute()
        {
            if (SelectedGlobalRuleItem != null)
            {
                // The rule and its gate are both passed as JSON, so the EGR screen receives
                // copies, not the instances held by this view model.
                string grItem = JsonConvert.SerializeObject(SelectedGlobalRuleItem);
                string gcItem = JsonConvert.SerializeObject(SelectedItem);

                InitParameters initParameter = new InitParameters
                {
                    GlobalRule = grItem,
                    GcItem = gcItem
                };
                NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.EGR, initParameter);
            }
            else
            {
                // No rule is selected, so only a prompt is shown and nothing opens.
                DialogService.ShowDialogBox(SharedTextSource.GetText("EditHeader"), SharedTextSource.GetText("EditGlobalRuleText"));
            }
        }

        /// <summary>
        /// New global rule command
        /// </summary>
        public MvxCommand NewCommand
        {
            get { return new MvxCommand(NewExecute); }
        }

        //New global rule method
        private void NewExecute()
        {
            // Clears the selection and passes an empty GlobalRule string where Edit passes a
            // serialized rule. If no gate is selected, Newtonsoft serializes SelectedItem as the
            // JSON text null.
            SelectedGlobalRuleItem = null;
            string gcItem = JsonConvert.SerializeObject(SelectedItem);
            InitParameters initParameter = new InitParameters
            {
                GlobalRule = string.Empty,
                GcItem = gcItem
            };
            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.EGR, initParameter);
        }
        #endregion

        #region Property

        /// <summary>
        /// Selected GateControl index property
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
        /// Selected GC item  
        /// </summary>
        public NewButtonItem SelectedItem
        {
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
            get
            {
                return _selectedItem;
            }
        }

        /// <summary>
        /// Connect property
        /// </summary>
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

        /// <summary>
        /// Add property
        /// </summary>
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

        /// <summary>
        /// Edit property
        /// </summary>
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

        /// <summary>
        /// Delete property
        /// </summary>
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
        /// Selected global rule list
        /// </summary>
        public V8GlobalRule SelectedGlobalRuleItem
        {
            get
            {
                return _selectedGlobalRuleItem;
            }
            set
            {
                _selectedGlobalRuleItem = value;
                RaisePropertyChanged(() => SelectedGlobalRuleItem);
            }
        }

        /// <summary>
        /// Global rule list property
        /// </summary>
        public ObservableCollection<V8GlobalRule> GlobalRuleList
        {
            get
            {
                return _globalRuleList;
            }
            set
            {
                // Replacing the list raises a property change; adding and removing in place rely
                // on the collection's own change events.
                _globalRuleList = value;
                RaisePropertyChanged(() => GlobalRuleList);
            }
        }

        /// <summary>
        /// Gate control list property
        /// </summary>
        public ObservableCollection<NewButtonItem> GcList
        {
            get
            {
                return _gcList;
            }
            set
            {
                // Each refresh assigns a new collection, so the binding is updated through this
                // notification rather than through item-level change events.
                _gcList = value;
                RaisePropertyChanged(() => GcList);
            }
        }
        #endregion

    }
}
