/*
 * Shows the entry schemes of the selected gate control and handles connecting to fetch them,
 * creating, editing and deleting them. The constructor loads the language and theme, fills the
 * button texts and subscribes to messenger messages that refresh texts or theme, reload the gate
 * list, clear the scheme list, change the selected gate, or add and replace a scheme.
 * ConnectExecute runs GetScheme on a background task, which merges the fetched schemes into
 * EntrySchemeList. GetScheme and a successful delete then copy the list into
 * SelectedItem.GCSchemeList, write that item back into Settings.SavedNewButtonList at its old
 * position and publish SelectedGateControlMessage. Edit and New serialize the selection to JSON
 * and navigate to the EES view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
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
    public class EntrySchemesViewModel : MainViewModel<InitParameters>
    {
        #region Fields

        /// <summary>
        /// Each subscription token is kept in a field because the MvvmCross messenger drops a
        /// subscription once its token is collected. Losing a field would make the matching handler
        /// in the constructor stop firing at some point.
        /// </summary>
        MvxSubscriptionToken _token;
        MvxSubscriptionToken _refreshToken;
        MvxSubscriptionToken _tokenDesign;
        MvxSubscriptionToken _tokenEnabled;
        MvxSubscriptionToken _tokenSelectGateControl;
        MvxSubscriptionToken _tokenAddList;

        /// <summary>
        /// The gate control the screen works on. ConnectExecute, Delete, Edit and New all read it,
        /// and GetScheme replaces it with the result of TellService.GetPermission.
        /// </summary>
        NewButtonItem _selectedItem;
        string _connect;
        string _new;
        string _edit;
        string _delete;
        EntrySchemeItem _selectedEntrySchemeItem;
        /// <summary>
        /// A null list and an empty list are treated differently. A null list means the schemes are
        /// cleared or not yet fetched, and GetScheme then builds a fresh collection. An empty
        /// non-null list also gets a fresh, de-duplicated collection.
        /// </summary>
        ObservableCollection<EntrySchemeItem> _entrySchemeList;
        ObservableCollection<NewButtonItem> _gcList;
        int _selectedGateIndex;
        #endregion

        #region Constructor

        public EntrySchemesViewModel(IViewModelParams param) : base(param)
        {
            // Resources are loaded for the saved language before InitializeText below reads any
            // texts.
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());

            Theme(Settings.SavedTheme);

            InitializeText();

            _token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMessage>((message) =>
            {
                Refresh();
            });

            _tokenDesign = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ChangeThemeMessage>((message) =>
            {
                RefreshDesign();
            });

            // With no saved gates, GcList stays null and SelectedGateIndex is set to -1, which
            // stands for no gate selected.
            if (Settings.SavedNewButtonList.Count > 0)
            {
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            }
            else
            {
                SelectedGateIndex = -1;
            }

            // Rebuilds GcList from Settings.SavedNewButtonList whenever another screen signals
            // that the main list changed, so both screens show the same gates.
            _refreshToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMainScreenListMessage>((message) =>
            {
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            });

            // When the list-empty message arrives, both the scheme list and the chosen scheme are
            // cleared, and later Connect calls start from a null list.
            _tokenEnabled = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ListEmptyMessage>((message) =>
            {
                EntrySchemeList = null;
                SelectedEntrySchemeItem = null;
            });

            // This view model also publishes this message from GetScheme and from a successful
            // delete, so it receives its own updates here as well.
            _tokenSelectGateControl = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SelectedGateControlMessage>((message) =>
            {
                SelectedGateIndex = message.Index;
                SelectedItem = message.SelectedGc;
            });

            _tokenAddList = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AddSchemeListMessage>((message) =>
            {
                // The list is changed on the main thread because EntrySchemeList is bound to the
                // view and its change notifications must reach the UI there.
                InvokeOnMainThread(() =>
                {
                    // When IsEdit is true, the incoming scheme is appended. If the list is still
                    // null, a new one-item list is created.
                    if (message.IsEdit)
                    {
                        if (EntrySchemeList == null)
                        {
                            EntrySchemeList = new ObservableCollection<EntrySchemeItem> { message.SchemeItem };
                        }
                        else
                        {
                            EntrySchemeList.Add(message.SchemeItem);
                        }

                    }
                    else
                    {
                        // When IsEdit is false, the scheme with the same Name is replaced in
                        // place. For example, [A, B, C] with an incoming B' becomes [A, B', C]. If
                        // no name matches, or the list is null or empty, nothing changes.
                        // SingleOrDefault throws if two entries share the name.
                        if (EntrySchemeList != null)
                        {
                            if (EntrySchemeList.Count > 0)
                            {
                                var item = EntrySchemeList.SingleOrDefault(x => x.Name == message.SchemeItem.Name);
                                if (item != null)
                                {
                                    int index = EntrySchemeList.IndexOf(item);
                                    EntrySchemeList.Remove(item);
                                    EntrySchemeList.Insert(index, message.SchemeItem);
                                }
                            }
                        }
                    }
                }, true);
            });

            InitializeDesign();

            // Resets the downloaded-schemes counter so the first Connect on this screen starts
            // counting from zero.
            TellService.SetEntrySchemesNumberOfDownloaded(0);
        }

        #endregion

        #region Design

        /// <summary>
        /// Called from the ChangeThemeMessage subscription. It re-applies the saved theme before
        /// InitializeDesign so the design is rebuilt with the new colours.
        /// </summary>
        private void RefreshDesign()
        {
            Theme(Settings.SavedTheme);
            InitializeDesign();
        }
        #endregion

        #region Refresh

        /// <summary>
        /// Called from the RefreshMessage subscription, so a language change only re-reads the four
        /// button texts.
        /// </summary>
        private void Refresh()
        {
            InitializeText();
        }

        #endregion

        #region Initialize

        private void InitializeText()
        {
            New = SharedTextSource.GetText("New");
            Edit = SharedTextSource.GetText("Edit");
            Delete = SharedTextSource.GetText("Delete");
            Connect = SharedTextSource.GetText("ConnectEntryScheme");
        }

        #endregion

        #region Connect

        /// <summary>
        /// The property builds a new MvxCommand on every read, so the command holds no state
        /// between uses.
        /// </summary>
        public override MvxCommand ConnectCommand => new MvxCommand(ConnectExecute);

        private void ConnectExecute()
        {
            // If the service reports no more schemes than are already listed, the list is dropped
            // and the counter reset so the next fetch rebuilds it. For example, a total of 5 with
            // 5 listed clears the list. A total of 8 with 5 listed keeps it, and GetScheme adds
            // only the names that are missing.
            if (EntrySchemeList != null)
            {
                if (TellService.GetAllItemEntrySchemes() <= EntrySchemeList.Count)
                {
                    EntrySchemeList = null;
                    TellService.SetEntrySchemesNumberOfDownloaded(0);
                }
            }

            // The progress bar is shown on the main thread. The network check and fetch then run
            // on a background task so the UI stays responsive, and the bar is hidden on every path
            // once that work returns.
            InvokeOnMainThread(() =>
            {
                DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));

                Task.Factory.StartNew(() =>
                    {

                        if (NetworkService.CheckInternet() != NetworkEnum.None)
                        {
                            // With no gate selected, the progress bar is simply hidden and nothing
                            // is fetched.
                            if (SelectedItem != null)
                            {
                                GetScheme();
                            }
                            DialogService.HideProgressBar();
                        }
                        else
                        {
                            DialogService.HideProgressBar();
                            DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                        }

                    }
                );
            }, true);
        }

        private void GetScheme()
        {
            // SelectedItem is replaced by the item GetPermission returns. Every later check reads
            // the flags and status on that returned item, not on the one the user picked.
            SelectedItem = TellService.GetPermission(SelectedItem);
            if (SelectedItem.IsMeniVisible)
            {
                // The gate is reachable but login failed. Two error codes, NoSRDEVID and
                // NoSRCAUTH, compared as their integer values in string form, get the
                // authentication message with the code appended.
                if (SelectedItem.IsSuccessfulLoginToGC == false)
                {

                    if (TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRDEVID).ToString() || TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRCAUTH).ToString())
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("AuthenticationProblem") + " (" + TellService.ActErrorCodeStrText + ")");
                    }
                    else if (SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0a") != SelectedItem.StatusInfoGCConnection)
                    {
                        // For any other failed login, the StCd304 message is shown only when the
                        // status text differs from the StCdList0a text. When they are equal, no
                        // dialog appears.
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("StCd304"));
                    }
                }
                else
                {
                    ObservableCollection<EntrySchemeItem> eList;
                    // Fetches the schemes for the gate. The second argument is passed as true
                    // here, and its effect is inside TellService.
                    eList = new ObservableCollection<EntrySchemeItem>(TellService.GetEntrySchema(SelectedItem, true));

                    if (EntrySchemeList != null)
                    {
                        if (EntrySchemeList.Count > 0)
                        {
                            // Merges into the existing list by Name on the main thread, adding
                            // only names not yet present. For example, [A, B] merged with [B, C]
                            // becomes [A, B, C]. Because each added item is checked against the
                            // growing list, a name repeated in the fetched data is added only
                            // once.
                            InvokeOnMainThread(() =>
                               {
                                   foreach (var item in eList)
                                   {
                                       var selectedItem = EntrySchemeList.Where(entryscheme => entryscheme.Name == item.Name).FirstOrDefault();
                                       if (selectedItem == null)
                                       {
                                           EntrySchemeList.Add(item);
                                       }
                                   }

                                   // The collection instance is unchanged, so the property change
                                   // is raised explicitly for bindings that watch the property
                                   // rather than the collection.
                                   RaisePropertyChanged(() => EntrySchemeList);
                               }, true);
                        }
                        else
                        {
                            // Removes duplicate names and keeps the first of each. For example,
                            // [A1, B, A2] becomes [A1, B].
                            var items = eList.GroupBy(entryscheme => entryscheme.Name).Select(group => group.First());
                            EntrySchemeList = new ObservableCollection<EntrySchemeItem>(items);
                        }
                    }
                    else
                    {
                        var items = eList.GroupBy(entryscheme => entryscheme.Name).Select(group => group.First());
                        EntrySchemeList = new ObservableCollection<EntrySchemeItem>(items);
                    }

                    // GCSchemeList receives a separate List copy of the current schemes, not the
                    // bound ObservableCollection itself.
                    SelectedItem.GCSchemeList = new List<EntrySchemeItem>(EntrySchemeList);

                    var oldList = Settings.SavedNewButtonList;
                    // Puts the updated gate back at the same index as the saved item with the same
                    // SimId, keeping the saved order. The list is reassigned to
                    // Settings.SavedNewButtonList so the change is written back. SingleOrDefault
                    // expects at most one saved item per SimId.
                    var oldItem = oldList.SingleOrDefault(x => x.SimId == SelectedItem.SimId);
                    var index = oldList.IndexOf(oldItem);
                    oldList.Remove(oldItem);
                    oldList.Insert(index, SelectedItem);
                    Settings.SavedNewButtonList = oldList;

                    // Tells other screens which gate was updated and at which index, together with
                    // its scheme list.
                    MessengerService.Publish(new SelectedGateControlMessage(this, index, SelectedItem, SelectedItem.GCSchemeList));

                    if (EntrySchemeList != null)
                    {
                        // An empty result shows a no-schemes message, unless the user cancelled.
                        // The progress bar is hidden first so the dialog is not covered.
                        if (EntrySchemeList.Count == 0 && !IsCancelExecute)
                        {
                            DialogService.HideProgressBar();
                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("GcEmptySchemes"));
                        }
                    }

                }

            }
            else
            {
                // IsMeniVisible is false. If the user did not cancel, a service problem text takes
                // priority and is cleared after it is shown. Otherwise a permission message is
                // shown and an InvalidRuleMessage is published with Close, Left and 0 for the
                // gate.
                if (IsCancelExecute == false)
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
        #endregion

        #region GatControll

        public MvxCommand<NewButtonItem> SelectedGcItemCommand => new MvxCommand<NewButtonItem>(SelectedGcItemExecute);

        /// <summary>
        /// Picking another gate clears both the scheme list and the chosen scheme, so schemes from
        /// the previous gate are never shown or deleted under the new one.
        /// </summary>
        private void SelectedGcItemExecute(NewButtonItem item)
        {
            SelectedItem = item;
            EntrySchemeList = null;
            SelectedEntrySchemeItem = null;
        }

        #endregion

        #region SelectedItem

        public MvxCommand<EntrySchemeItem> SelectedItemCommand => new MvxCommand<EntrySchemeItem>(SelectedItemExecute);

        private void SelectedItemExecute(EntrySchemeItem item)
        {
            SelectedEntrySchemeItem = item;
        }

        #endregion

        #region Delete

        public MvxCommand DeleteCommand => new MvxCommand(DeleteExecute);

        /// <summary>
        /// Deleting needs a network connection and a chosen scheme. If either is missing, the
        /// matching dialog is shown and ActProblemText is cleared. The iOS and other-platform
        /// branches run the same flow and differ only in which confirm dialog they call.
        /// </summary>
        private void DeleteExecute()
        {
            if (NetworkService.CheckInternet() != NetworkEnum.None)
            {
                if (SelectedEntrySchemeItem != null)
                {

                    if (CurrentPlatform == PlatformEnum.iOS)
                    {
                        InvokeOnMainThread(() =>
                                {
                                    Task.Factory.StartNew(() =>
                                    {
                                        // The confirm dialog reports the choice through the
                                        // callback. Only a true result starts the delete, which
                                        // shows a progress bar on the main thread and calls
                                        // TellService.DeleteEntryScheme on a background task.
                                        DialogService.ShowConfirmDialogBoxiOS(b =>
                                        {
                                            if (b)
                                            {
                                                InvokeOnMainThread(() =>
                                                {
                                                    DialogService.ShowProgressBar(SharedTextSource.GetText("DeleteText"));

                                                    Task.Factory.StartNew(() =>
                                                    {
                                                        var result = TellService.DeleteEntryScheme(SelectedItem, SelectedEntrySchemeItem);
                                                        // A problem text from the service takes priority.
                                                        // Otherwise an empty result string means success,
                                                        // and any other result is appended to the failure
                                                        // message.
                                                        if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                                        {
                                                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                            TellService.ActProblemText = string.Empty;
                                                        }
                                                        else
                                                        {
                                                            if (result != string.Empty)
                                                            {
                                                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteuNSuccessfully") + result);
                                                            }
                                                            else
                                                            {

                                                                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteSuccessfully"));

                                                                // On success, the local list is updated on the main
                                                                // thread. The scheme is removed, GCSchemeList is
                                                                // rebuilt from what remains, the gate is written
                                                                // back to its saved position,
                                                                // SelectedGateControlMessage is published, and the
                                                                // selection is cleared so a second Delete cannot
                                                                // target the removed scheme.
                                                                InvokeOnMainThread(() =>
                                                                {
                                                                    EntrySchemeList.Remove(SelectedEntrySchemeItem);
                                                                    SelectedItem.GCSchemeList = new List<EntrySchemeItem>(EntrySchemeList);

                                                                    var oldList = Settings.SavedNewButtonList;
                                                                    var oldItem = oldList.SingleOrDefault(x => x.SimId == SelectedItem.SimId);
                                                                    var index = oldList.IndexOf(oldItem);
                                                                    oldList.Remove(oldItem);
                                                                    oldList.Insert(index, SelectedItem);
                                                                    Settings.SavedNewButtonList = oldList;

                                                                    MessengerService.Publish(new SelectedGateControlMessage(this, index, SelectedItem, SelectedItem.GCSchemeList));

                                                                    SelectedEntrySchemeItem = null;
                                                                }, true);
                                                            }
                                                        }

                                                        // The iOS branch clears ActProblemText once more
                                                        // before hiding the progress bar, on every outcome.
                                                        TellService.ActProblemText = string.Empty;
                                                        DialogService.HideProgressBar();
                                                    }
                                                    );
                                                }, true);
                                            }
                                        }, SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteConfirmText"),
                                            SharedTextSource.GetText("Confirm"), SharedTextSource.GetText("Cancel"));

                                        // These lines run right after the confirm dialog call
                                        // returns. They clear ActProblemText and hide any progress
                                        // bar on the main thread.
                                        TellService.ActProblemText = string.Empty;
                                        InvokeOnMainThread(()
                                        =>
                                        { DialogService.HideProgressBar(); }, true);
                                    }
                                    );
                                },
                         true);
                    }
                    else
                    {
                        InvokeOnMainThread(() =>
                        {
                            Task.Factory.StartNew(() =>
                            {
                                // The confirm dialog for other platforms. The callback mirrors the
                                // iOS one, so a change to the delete flow must be made in both
                                // branches.
                                DialogService.ShowConfirmDialogBox(b =>
                                {
                                    if (b)
                                    {
                                        InvokeOnMainThread(() =>
                                        {
                                            DialogService.ShowProgressBar(SharedTextSource.GetText("DeleteText"));

                                            Task.Factory.StartNew(() =>
                                            {
                                                var result = TellService.DeleteEntryScheme(SelectedItem, SelectedEntrySchemeItem);
                                                if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                                {
                                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                    TellService.ActProblemText = string.Empty;
                                                }
                                                else
                                                {

                                                    if (result != string.Empty)
                                                    {
                                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteuNSuccessfully") + result);
                                                    }
                                                    else
                                                    {
                                                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteSuccessfully"));

                                                        InvokeOnMainThread(() =>
                                                        {
                                                            EntrySchemeList.Remove(SelectedEntrySchemeItem);

                                                            SelectedItem.GCSchemeList = new List<EntrySchemeItem>(EntrySchemeList);

                                                            var oldList = Settings.SavedNewButtonList;
                                                            var oldItem = oldList.SingleOrDefault(x => x.SimId == SelectedItem.SimId);
                                                            var index = oldList.IndexOf(oldItem);
                                                            oldList.Remove(oldItem);
                                                            oldList.Insert(index, SelectedItem);
                                                            Settings.SavedNewButtonList = oldList;

                                                            MessengerService.Publish(new SelectedGateControlMessage(this, index, SelectedItem, SelectedItem.GCSchemeList));

                                                            SelectedEntrySchemeItem = null;

                                                        }, true);
                                                    }
                                                }

                                                // Unlike the iOS branch, ActProblemText is not
                                                // cleared again here. It is cleared earlier only
                                                // when a problem text was shown.
                                                DialogService.HideProgressBar();
                                            }
                                            );
                                        }, true);
                                    }
                                }, SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteConfirmText"),
                                    SharedTextSource.GetText("Confirm"), SharedTextSource.GetText("Cancel"));

                                // Same follow-up as the iOS branch. It clears the problem text and
                                // hides the progress bar once the confirm call returns.
                                TellService.ActProblemText = string.Empty;
                                InvokeOnMainThread(()
                                =>
                                { DialogService.HideProgressBar(); }, true);
                            }
                            );
                        },
     true);
                    }
                }
                else
                {
                    DialogService.ShowDialogBox(SharedTextSource.GetText("DeleteHeader"), SharedTextSource.GetText("DeleteSchemeText"));
                    TellService.ActProblemText = string.Empty;
                }
            }
            else
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                TellService.ActProblemText = string.Empty;
            }
        }
        #endregion

        #region Edit

        public MvxCommand EditCommand => new MvxCommand(EditExecute);

        /// <summary>
        /// The chosen scheme and the gate are passed to the EES screen as JSON strings in
        /// InitParameters. Without a chosen scheme, a dialog is shown instead of navigating.
        /// </summary>
        private void EditExecute()
        {
            if (SelectedEntrySchemeItem != null)
            {
                string entryScheme = JsonConvert.SerializeObject(SelectedEntrySchemeItem);
                string gC = JsonConvert.SerializeObject(SelectedItem);

                var obj = new InitParameters
                {
                    Scheme = entryScheme,
                    GcItem = gC,
                };

                NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.EES, obj);

            }
            else
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("EditHeader"), SharedTextSource.GetText("EditSchemeText"));
            }
        }
        #endregion

        #region New

        public MvxCommand NewCommand => new MvxCommand(NewExecute);

        /// <summary>
        /// Clears the chosen scheme and sends an empty Scheme string along with the serialized
        /// gate, so the EES screen receives no scheme to load.
        /// </summary>
        private void NewExecute()
        {
            SelectedEntrySchemeItem = null;

            string gC = JsonConvert.SerializeObject(SelectedItem);

            var obj = new InitParameters
            {
                Scheme = string.Empty,
                GcItem = gC,
            };

            NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.EES, obj);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Like every property below, the setter stores the value and raises a change notification
        /// without comparing it to the old value, so even assigning the same value notifies the
        /// bindings.
        /// </summary>
        public NewButtonItem SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        public string Connect
        {
            get => _connect;
            set
            {
                _connect = value;
                RaisePropertyChanged(() => Connect);
            }
        }

        public string New
        {
            get => _new;
            set
            {
                _new = value;
                RaisePropertyChanged(() => New);
            }
        }

        public string Edit
        {
            get => _edit;
            set
            {
                _edit = value;
                RaisePropertyChanged(() => Edit);
            }
        }

        public string Delete
        {
            get => _delete;
            set
            {
                _delete = value;
                RaisePropertyChanged(() => Delete);
            }
        }

        public EntrySchemeItem SelectedEntrySchemeItem
        {
            get => _selectedEntrySchemeItem;
            set
            {
                _selectedEntrySchemeItem = value;
                RaisePropertyChanged(() => SelectedEntrySchemeItem);
            }
        }

        /// <summary>
        /// Assigning null through this property is how the other methods clear the scheme list, and
        /// bindings are notified of each replacement.
        /// </summary>
        public ObservableCollection<EntrySchemeItem> EntrySchemeList
        {
            get => _entrySchemeList;
            set
            {
                _entrySchemeList = value;
                RaisePropertyChanged(() => EntrySchemeList);
            }
        }

        public ObservableCollection<NewButtonItem> GcList
        {
            get => _gcList;
            set
            {
                _gcList = value;
                RaisePropertyChanged(() => GcList);
            }
        }

        /// <summary>
        /// Holds -1 when no gates are saved. Otherwise it takes the index carried by
        /// SelectedGateControlMessage.
        /// </summary>
        public int SelectedGateIndex
        {
            get => _selectedGateIndex;
            set
            {
                _selectedGateIndex = value;
                RaisePropertyChanged(() => SelectedGateIndex);
            }
        }

        #endregion
    }
}
