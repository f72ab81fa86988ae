using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace GateControl.ViewModels
{
    /// <summary>
    /// Work runs on background tasks started with Task.Factory.StartNew, while changes to the bound
    /// UserList collection are routed back through InvokeOnMainThread, so any new code that edits
    /// UserList in place should do the same.
    /// </summary>
    public class UsersViewModel : MainViewModel<InitParameters>
    {
        #region Fields...

        /// <summary>
        /// MvvmCross messenger subscriptions last only as long as their tokens stay referenced, so
        /// these six fields keep the constructor's subscriptions alive for the lifetime of the view
        /// model.
        /// </summary>
        MvxSubscriptionToken _token;
        MvxSubscriptionToken _refreshToken;
        MvxSubscriptionToken _tokenDesign;
        MvxSubscriptionToken _tokenEnabled;
        MvxSubscriptionToken _tokenSelectGateControl;
        MvxSubscriptionToken _tokenAddList;

        /// <summary>
        /// Holds the entry schemes copied from the first loaded user in GetUsers; SaveGcSchemeList
        /// then writes them onto SelectedItem.
        /// </summary>
        ObservableCollection<EntrySchemeItem> _entrySchemeList;

        /// <summary>
        /// Cached permission flag for SelectedItem. It is refreshed only when UserList is null or
        /// empty, and SelectedGcItemExecute resets it to false, so paging calls reuse the value
        /// from the first load.
        /// </summary>
        private bool isPermission;

        /// <summary>
        /// Unlike the other command properties, which build a new MvxCommand on every get, these
        /// two fields cache their command the first time it is requested.
        /// </summary>
        MvxCommand _isSchemeFilterCommand;
        MvxCommand _isSpecRulFilterCommand;

        private string _filterImagePath;
        private int _selectedGateIndex;
        private NewButtonItem _selectedItem;
        private List<EntrySchemeItem> _gcEntrySchemeList;
        private string _new;
        private string _edit;
        private string _delete;
        private string _connect;
        private ObservableCollection<UserListItem> _userList;
        private UserListItem _selectedUserListItem;
        private ObservableCollection<NewButtonItem> _gcList;
        private EntrySchemeItem _selectedGcSchemeItem;
        private string _userName;
        private string _nameText;
        private string _phoneText;
        private string _phoneNumber;
        private string _schemeText;
        private ObservableCollection<EntrySchemeItem> _selectedSchemeList;
        private bool _hideFilterPanel;
        private string _filterButtonText;
        private string _filter;
        private bool _isVisibleScheme;
        private string _filterScheme;
        private string _specText;
        private bool _isVisibleSpecificRule;
        private SpecificRuleEnum _selectedGcSpecificRule;
        private string _specHeaderText;
        /// <summary>
        /// Paging state: _isMoreTenItem shows the next-page button, and _numberOfDownloaded is the
        /// count handed to TellService.GetUserList; clearing the first zeroes the second through
        /// the IsMoreTenItem setter.
        /// </summary>
        private bool _isMoreTenItem;
        private int _numberOfDownloaded;
        private string _nextTenButtonText;

        #endregion

        #region Constructor...

        /// <summary>
        /// The order here matters: resources, theme and texts are set up first, then the
        /// subscriptions are made, and only after that are the initial filter and paging values
        /// assigned.
        /// </summary>
        public UsersViewModel(IViewModelParams param) : base(param)
        {
            // Resources for the saved language are loaded before InitializeText reads any text
            // below.
            param.Builder.LoadResources(GateControl.Services.Settings.SavedLanguage.ToString());

            Theme(Settings.SavedTheme);
            InitializeText();

            // A RefreshMessage re-reads every localized label; a ChangeThemeMessage re-applies the
            // theme and the design.
            _token = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMessage>((message) => { Refresh(); });
            _tokenDesign = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ChangeThemeMessage>((message) => { RefreshDesign(); });

            // With no saved items there is nothing to pick, so the selected index is set to -1,
            // the usual index meaning no selection.
            if (Settings.SavedNewButtonList.Count > 0)
            {
                GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
            }
            else
            {
                SelectedGateIndex = -1;
            }

            // A new collection is assigned rather than the old one being edited, so the GcList
            // setter raises PropertyChanged and the bound list rebinds.
            _refreshToken = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMainScreenListMessage>((message) => { GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList); });
            // Resets the screen when a ListEmptyMessage arrives: the users and the selection are
            // cleared, the filter panel is closed, and the next-page button is hidden.
            _tokenEnabled = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ListEmptyMessage>((message) =>
            {
                UserList = null;
                SelectedUserListItem = null;
                HideFilterPanel = false;
                // Through its setter, this also sets NumberOfDownloaded to 0, so the next load
                // starts a fresh page sequence.
                IsMoreTenItem = false;
                // HideFilterPanel was set to false just above, so this picks Down.png.
                FilterImagePath = HideFilterPanel ? "/Assets/Filter/Up.png" : "/Assets/Filter/Down.png";
                FilterButtonText = SharedTextSource.GetText("ConnectUser");
            });

            // This message is also published by SaveGcSchemeList in this class, so a first-page
            // load feeds its scheme list back in here. If the item has no GCSchemeList,
            // SelectedSchemeList keeps its previous value.
            _tokenSelectGateControl = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SelectedGateControlMessage>((message) =>
            {
                SelectedGateIndex = message.Index;
                SelectedItem = message.SelectedGc;
                GcEntrySchemeList = message.GcSchemeList;
                if (SelectedItem.GCSchemeList != null)
                {
                    SelectedSchemeList = new ObservableCollection<EntrySchemeItem>(SelectedItem.GCSchemeList);
                }
            });

            // The list is changed on the main thread because UserList is bound, and every Add,
            // Remove or Insert raises CollectionChanged for the view.
            _tokenAddList = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<AddUserListMessage>((message) =>
            {
                InvokeOnMainThread(() =>
                {
                    // When IsEdit is true the message item is appended, and the list is created if
                    // there is none yet. When it is false, the user with the same Name is replaced
                    // in place, and nothing changes if no name matches.
                    if (message.IsEdit)
                    {
                        if (UserList == null)
                        {
                            UserList = new ObservableCollection<UserListItem>() { message.UserItem };
                        }
                        else
                        {
                            UserList.Add(message.UserItem);
                        }
                    }
                    else
                    {
                        if (UserList != null && UserList.Count > 0)
                        {
                            // SingleOrDefault allows at most one user with that Name; two matches
                            // make it throw InvalidOperationException.
                            var userItem = UserList.SingleOrDefault(x => x.Name == message.UserItem.Name);
                            if (userItem != null)
                            {
                                // The index is read before removal so the replacement keeps its
                                // position. For example, a match at index 2 of 5 is removed and
                                // the new item is inserted back at 2.
                                var item = UserList.IndexOf(userItem);
                                UserList.Remove(userItem);
                                UserList.Insert(item, message.UserItem);
                            }
                        }
                    }

                });
            });

            InitializeDesign();

            HideFilterPanel = false;

            FilterImagePath = "/Assets/Filter/Down.png";

            IsMoreTenItem = false;

            // The scheme and specific-rule filters start enabled only on iOS. Elsewhere they start
            // off and are switched on with IsSchemeFilterCommand and IsSpecRulFilterCommand; both
            // flags are passed to TellService.GetUserList.
            IsVisibleScheme = CurrentPlatform == PlatformEnum.iOS;

            IsVisibleSpecificRule = CurrentPlatform == PlatformEnum.iOS;
            // With TellService's downloaded count at 0, the first GetUsers call takes the branch
            // that leaves NumberOfDownloaded untouched.
            TellService.SetUsersNumberOfDownloaded(0);
        }

        #endregion

        #region Helpers...
        /// <summary>
        /// Runs for ChangeThemeMessage: the theme is applied before InitializeDesign, so the design
        /// is rebuilt from the new theme.
        /// </summary>
        private void RefreshDesign()
        {
            Theme(Settings.SavedTheme);
            InitializeDesign();
        }

        private void Refresh()
        {
            InitializeText();
        }

        /// <summary>
        /// Labels come from two sources, SharedTextSource and TextSource. FilterButtonText gets the
        /// same ConnectUser text that HideFilterPanelExecute and the ListEmptyMessage handler set
        /// again.
        /// </summary>
        private void InitializeText()
        {
            New = SharedTextSource.GetText("New");
            Edit = SharedTextSource.GetText("Edit");
            Delete = SharedTextSource.GetText("Delete");
            Connect = SharedTextSource.GetText("ConnectUser");
            NameText = SharedTextSource.GetText("NameText");
            PhoneText = SharedTextSource.GetText("PhoneText");
            SchemeText = SharedTextSource.GetText("SchemeText");
            FilterButtonText = SharedTextSource.GetText("ConnectUser");
            Filter = TextSource.GetText("Filter");
            FilterScheme = TextSource.GetText("FilterScheme");
            SpecText = TextSource.GetText("SpecText");
            SpecHeaderText = TextSource.GetText("SpecHeaderText");
            NextTenButtonText = SharedTextSource.GetText("NextTenLoadText");
        }

        #endregion

        #region Properties...

        /// <summary>
        /// Each get returns a new command. The tapped user is stored as SelectedUserListItem, which
        /// EditExecute and DeleteExecute then act on.
        /// </summary>
        public MvxCommand<UserListItem> SelectedItemCommand
        {
            get { return new MvxCommand<UserListItem>(SelectedItemExecute); }
        }
        void SelectedItemExecute(UserListItem item)
        {
            SelectedUserListItem = item;
        }

        public MvxCommand NextTenCommand
        {
            get { return new MvxCommand(NextTenExecute); }
        }
        /// <summary>
        /// Loads the next page. The progress bar is shown on the main thread, and the service calls
        /// run on a background task so the UI stays responsive.
        /// </summary>
        void NextTenExecute()
        {
            InvokeOnMainThread(() =>
            {
                DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));

                Task.Factory.StartNew(() =>
                {
                    // Permission is asked for only while no users are loaded; later pages reuse
                    // the cached isPermission.
                    if (UserList == null || UserList.Count <= 0)
                    {
                        isPermission = TellService.GetPermission(SelectedItem).IsMeniVisible;
                    }

                    if (isPermission)
                    {
                        var nroInternet = NetworkService.CheckInternet();
                        if (nroInternet != NetworkEnum.None)
                        {
                            // If SelectedItem is null here, nothing is loaded.
                            if (SelectedItem != null)
                            {
                                GetUsers();

                                InvokeOnMainThread(() =>
                                {
                                    DialogService.HideProgressBar();
                                });
                            }
                        }
                        else
                        {
                            // Without a connection, the message is shown before the progress bar
                            // is hidden.
                            DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                            DialogService.HideProgressBar();
                        }
                    }
                    else
                    {
                        DialogService.HideProgressBar();

                        // A problem text from the permission call takes precedence over the
                        // generic permission text. Only the generic case publishes
                        // InvalidRuleMessage, with NavigationEnum.Close, DirectionEnum.Left and
                        // the selected item.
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


                    // Every path clears the shared problem text, so a message left over from this
                    // call is not shown by the next command that checks it.
                    TellService.ActProblemText = string.Empty;

                });
            });
        }

        public MvxCommand DeleteCommand
        {
            get { return new MvxCommand(DeleteExecute); }
        }
        /// <summary>
        /// The connection and the selected user are checked on the calling thread before any
        /// dialog. The two platform branches differ only in the confirm dialog used
        /// (ShowConfirmDialogBoxiOS or ShowConfirmDialogBox) and in the iOS branch clearing
        /// ActProblemText once more at the end.
        /// </summary>
        void DeleteExecute()
        {
            var nroInternet = NetworkService.CheckInternet();

            if (nroInternet != NetworkEnum.None)
            {
                if (SelectedUserListItem != null)
                {
                    if (CurrentPlatform == PlatformEnum.iOS)
                    {
                        InvokeOnMainThread(() =>
                        {
                            Task.Factory.StartNew(() =>
                            {
                                // The callback gets true when the user confirms. Only then is the
                                // progress bar shown on the main thread and DeleteUser run on a
                                // new background task.
                                DialogService.ShowConfirmDialogBoxiOS((b) =>
                                {
                                    if (b)
                                    {
                                        InvokeOnMainThread(() =>
                                        {
                                            DialogService.ShowProgressBar(SharedTextSource.GetText("DeleteText"));

                                            Task.Factory.StartNew(() =>
                                            {
                                                // DeleteUser returns a string: an empty string
                                                // counts as success, and any other text is appended
                                                // to the failure message.
                                                var _addUserRespStr = TellService.DeleteUser(SelectedItem, SelectedUserListItem);

                                                if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                                {
                                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                    TellService.ActProblemText = string.Empty;
                                                }
                                                else
                                                {
                                                    // A null response is not equal to string.Empty, so
                                                    // it also takes the failure branch, where
                                                    // concatenation treats null as no text.
                                                    if (_addUserRespStr != string.Empty)
                                                    {
                                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteuNSuccessfully") + _addUserRespStr);
                                                    }
                                                    else
                                                    {
                                                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteSuccessfully"));

                                                        // The deleted user is removed from the bound
                                                        // collection on the main thread, and the selection
                                                        // is cleared so Edit and Delete ask for a new
                                                        // choice.
                                                        InvokeOnMainThread(() =>
                                                        {
                                                            UserList.Remove(SelectedUserListItem);
                                                            SelectedUserListItem = null;
                                                        });
                                                    }
                                                }

                                                TellService.ActProblemText = string.Empty;
                                                DialogService.HideProgressBar();
                                            });
                                        });
                                    }
                                },
                                SharedTextSource.GetText("InformationHeader"),
                                SharedTextSource.GetText("DeleteConfirmText"),
                                SharedTextSource.GetText("Confirm"),
                                SharedTextSource.GetText("Cancel"));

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
                                // Same flow as the iOS branch above; see the comments there.
                                DialogService.ShowConfirmDialogBox((b) =>
                                {
                                    if (b)
                                    {
                                        InvokeOnMainThread(() =>
                                        {
                                            DialogService.ShowProgressBar(SharedTextSource.GetText("DeleteText"));

                                            Task.Factory.StartNew(() =>
                                            {
                                                var _addUserRespStr = TellService.DeleteUser(SelectedItem, SelectedUserListItem);

                                                if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                                {
                                                    DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                    TellService.ActProblemText = string.Empty;
                                                }
                                                else
                                                {
                                                    if (_addUserRespStr != string.Empty)
                                                    {
                                                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteuNSuccessfully") + _addUserRespStr);
                                                    }
                                                    else
                                                    {
                                                        DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("DeleteSuccessfully"));
                                                        InvokeOnMainThread(() =>
                                                        {
                                                            UserList.Remove(SelectedUserListItem);
                                                            SelectedUserListItem = null;
                                                        });

                                                    }
                                                }
                                                DialogService.HideProgressBar();

                                            });
                                        });
                                    }
                                },
                                SharedTextSource.GetText("InformationHeader"),
                                SharedTextSource.GetText("DeleteConfirmText"),
                                SharedTextSource.GetText("Confirm"),
                                SharedTextSource.GetText("Cancel"));

                                InvokeOnMainThread(() =>
                                {
                                    DialogService.HideProgressBar();
                                });
                            });
                        });
                    }

                }
                else
                {
                    // Both Delete and Edit need a selected user; here the header and text ask the
                    // user to pick one.
                    DialogService.ShowDialogBox(SharedTextSource.GetText("DeleteHeader"), SharedTextSource.GetText("DeleteUserText"));
                }
            }
            else
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
            }
        }

        public MvxCommand EditCommand
        {
            get { return new MvxCommand(EditExecute); }
        }
        /// <summary>
        /// On iOS, the selection is first replaced by the first list entry with the same Name, so
        /// the object that is serialized comes from UserList.
        /// </summary>
        void EditExecute()
        {
            if (SelectedUserListItem != null)
            {
                if (CurrentPlatform == PlatformEnum.iOS)
                {
                    var userItem = UserList.FirstOrDefault(x => x.Name == SelectedUserListItem.Name);
                    if (userItem != null)
                    {
                        SelectedUserListItem = userItem;
                    }
                }

                // An admin item may not edit a SuperAdmin user. That case only shows a message box
                // and does not navigate.
                if (SelectedItem.IsAdmin && SelectedUserListItem.Rule == RuleEnum.SuperAdmin)
                {
                    DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("NoPermissionEditingUser"));
                }
                else
                {
                    // The user and the gate item travel to the EU view model as JSON strings in
                    // InitParameters. Unlike NewExecute, no scheme list is passed.
                    var user = JsonConvert.SerializeObject(SelectedUserListItem);
                    var gcItem = JsonConvert.SerializeObject(SelectedItem);

                    var userParameters = new InitParameters()
                    {
                        User = user,
                        GcItem = gcItem,
                    };

                    InvokeOnMainThread(() =>
                   {
                       Task.Factory.StartNew(() =>
                       {
                           NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.EU, userParameters);
                       });
                   });
                }

            }
            else
            {
                DialogService.ShowDialogBox(SharedTextSource.GetText("EditHeader"), SharedTextSource.GetText("EditUserText"));
            }
        }

        public MvxCommand NewCommand
        {
            get
            {
                return new MvxCommand(NewExecute);

            }
        }
        void NewExecute()
        {
            // IsOnlineDevice runs on the calling thread before any task starts. When it returns
            // false, the problem text it left in TellService is shown and then cleared.
            var isOnline = TellService.IsOnlineDevice(SelectedItem);


            InvokeOnMainThread(() =>
            {
                Task.Factory.StartNew(() =>
                {
                    if (!isOnline)
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                        TellService.ActProblemText = string.Empty;
                        return;
                    }

                    // The selection is cleared and User is left empty. This is what sets a
                    // new-user navigation apart from EditExecute, which fills User with the
                    // serialized user.
                    SelectedUserListItem = null;

                    var gcItem = JsonConvert.SerializeObject(SelectedItem);
                    // GcEntrySchemeList is the scheme list received in the last
                    // SelectedGateControlMessage; it is null until such a message arrives.
                    var gcList = JsonConvert.SerializeObject(GcEntrySchemeList);

                    var userParameters = new InitParameters()
                    {
                        User = string.Empty,
                        GcItem = gcItem,
                        gcSchemeListJson = gcList
                    };

                    NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.EU, userParameters);
                });
            });
        }

        public override MvxCommand ConnectCommand
        {
            get { return new MvxCommand(Connect_Execute); }
        }
        /// <summary>
        /// Loads users; permission is asked for while the list is empty, as in NextTenExecute.
        /// </summary>
        private void Connect_Execute()
        {
            // Unlike NextTenExecute, the connection is checked first, and GetUsers runs even
            // without permission; its final branch then shows the permission or problem message.
            InvokeOnMainThread(() =>
            {
                DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));
                Task.Factory.StartNew(() =>
                {
                    var nroInternet = NetworkService.CheckInternet();

                    if (nroInternet != NetworkEnum.None)
                    {
                        if (SelectedItem != null)
                        {
                            // Permission is fetched only when a gate item is selected and no users
                            // are loaded yet.
                            if (UserList == null || UserList.Count <= 0)
                            {
                                isPermission = TellService.GetPermission(SelectedItem).IsMeniVisible;
                            }

                            GetUsers();
                            // The progress bar is hidden from the background task here, while
                            // NextTenExecute and FilterExecute hide it through InvokeOnMainThread.
                            DialogService.HideProgressBar();

                        }
                        else
                        {
                            DialogService.HideProgressBar();
                        }
                    }
                    else
                    {
                        DialogService.HideProgressBar();

                        DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                    }

                    TellService.ActProblemText = string.Empty;

                });
            });
        }

        /// <summary>
        /// Copies the loaded scheme list onto SelectedItem, replaces the saved item that has the
        /// same SimId at the same index, stores the list back in Settings, and announces the
        /// change. Exactly one saved item must share SimId: with none, IndexOf gives -1 and Insert
        /// throws; with two, SingleOrDefault throws.
        /// </summary>
        private void SaveGcSchemeList()
        {
            SelectedItem.GCSchemeList = new List<EntrySchemeItem>(_entrySchemeList);

            var newButtonList = Settings.SavedNewButtonList;

            var gc = newButtonList.SingleOrDefault(x => x.SimId == SelectedItem.SimId);

            var index = newButtonList.IndexOf(gc);
            newButtonList.Remove(gc);
            newButtonList.Insert(index, SelectedItem);

            Settings.SavedNewButtonList = newButtonList;
            // This instance's own SelectedGateControlMessage subscription receives this message
            // and updates SelectedGateIndex, SelectedItem, GcEntrySchemeList and
            // SelectedSchemeList from it.
            MessengerService.Publish(new SelectedGateControlMessage(this, index, SelectedItem, SelectedItem.GCSchemeList));
        }

        /// <summary>
        /// Fetches one page of users for SelectedItem and merges it into UserList. It then updates
        /// the scheme list, the next-page button and NumberOfDownloaded, or reports why nothing
        /// could be loaded. It runs on a background task and expects isPermission to be set
        /// already.
        /// </summary>
        private void GetUsers()
        {
            // On a fresh load (NumberOfDownloaded 0), a list that already holds all users is
            // dropped so loading starts over. For example, with 10 users shown and
            // GetAllItemUsers() returning 10, UserList becomes null. Only when TellService reports
            // a positive downloaded count is that count copied into NumberOfDownloaded, after the
            // check.
            if (UserList != null)
            {
                if (TellService.UsersNumberOfDownloaded() > 0)
                {
                    if (NumberOfDownloaded == 0)
                    {
                        if (UserList.Count >= TellService.GetAllItemUsers())
                        {
                            UserList = null;
                        }
                    }

                    NumberOfDownloaded = TellService.UsersNumberOfDownloaded();    
                }
                else
                {
                    if (NumberOfDownloaded == 0)
                    {
                        if (UserList.Count >= TellService.GetAllItemUsers())
                        {
                            UserList = null;
                        }
                    }
                }
            }

            // The scheme list sent to GetUserList comes from the first loaded user; with no users
            // it stays an empty list.
            var gcEntrySchemenList = new List<EntrySchemeItem>();

            if (UserList != null)
            {
                if (UserList.Count > 0)
                {
                    var listUserList = UserList.FirstOrDefault();
                    if (listUserList != null)
                    {
                        gcEntrySchemenList = listUserList.GCSchemeList;
                    }
                }
            }

            if (isPermission)
            {
                // A failed login loads no users. The NoSRDEVID and NoSRCAUTH codes, compared as
                // decimal strings, show an authentication message with the code. Any other error
                // shows StCd304 unless the item's connection status equals the StCdList0a text.
                if (!SelectedItem.IsSuccessfulLoginToGC)
                {
                    if (TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRDEVID).ToString() || TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRCAUTH).ToString())
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("AuthenticationProblem") + " (" + TellService.ActErrorCodeStrText + ")");
                    }
                    else
                    {
                        if (SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0a") != SelectedItem.StatusInfoGCConnection)
                        {
                            DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("StCd304"));
                        }
                    }
                }
                else
                {
                    // A scheme name is passed only when the scheme filter is on and a scheme is
                    // picked; otherwise an empty name is passed. The specific rule always goes as
                    // its enum name, with IsVisibleSpecificRule telling the service whether to use
                    // it.
                    var uList = new ObservableCollection<UserListItem>();

                    if (IsVisibleScheme)
                    {
                        if (SelectedGcSchemeItem != null)
                        {
                            uList = new ObservableCollection<UserListItem>(TellService.GetUserList(gcEntrySchemenList, NumberOfDownloaded, SelectedItem, true, UserName, PhoneNumber, IsVisibleScheme, SelectedGcSchemeItem.Name, IsVisibleSpecificRule, SelectedGcSpecificRule.ToString()));
                        }
                        else
                        {
                            uList = new ObservableCollection<UserListItem>(TellService.GetUserList(gcEntrySchemenList, NumberOfDownloaded, SelectedItem, true, UserName, PhoneNumber, IsVisibleScheme, string.Empty, IsVisibleSpecificRule, SelectedGcSpecificRule.ToString()));
                        }
                    }
                    else
                    {
                        uList = new ObservableCollection<UserListItem>(TellService.GetUserList(gcEntrySchemenList, NumberOfDownloaded, SelectedItem, true, UserName, PhoneNumber, IsVisibleScheme, string.Empty, IsVisibleSpecificRule, SelectedGcSpecificRule.ToString()));
                    }



                    // A service problem text is shown instead of the empty-result message; only a
                    // clean call that returns no users reports the filter as empty.
                    if (!string.IsNullOrEmpty(TellService.ActProblemText))
                    {
                        DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                        TellService.ActProblemText = string.Empty;
                    }
                    else
                    {
                        if (uList.Count == 0)
                        {
                            InvokeOnMainThread(() =>
                            {
                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("GcEmptyUserFilter"));
                            });
                        }
                    }

                    // When the current list plus this page would exceed the total, the page
                    // replaces the list: with a total of 25, 20 shown and 10 new (30 > 25), only
                    // the 10 are kept. Otherwise, with 20 + 5 = 25, the new users are appended on
                    // the main thread, skipping names already present.
                    if (UserList != null)
                    {
                        if (UserList.Count > 0)
                        {
                            if (uList.Count + UserList.Count > TellService.GetAllItemUsers())
                            {
                                UserList = new ObservableCollection<UserListItem>(uList);
                            }
                            else
                            {
                                InvokeOnMainThread(() =>
                                {
                                    foreach (var item in uList)
                                    {
                                        if (!IsExistName(item.Name))
                                        {
                                            UserList.Add(item);
                                        }
                                    }
                                    RaisePropertyChanged(() => UserList);
                                });
                            }
                        }
                        else
                        {
                            UserList = new ObservableCollection<UserListItem>(uList);
                        }
                    }
                    else
                    {
                        UserList = new ObservableCollection<UserListItem>(uList);
                    }

                    RaisePropertyChanged(() => UserList);
                }

                // Only the first page (NumberOfDownloaded 0) saves its scheme list onto the gate
                // item, and only when the first user carries one.
                if (UserList != null)
                {
                    if (UserList.Count > 0)
                    {
                        if (NumberOfDownloaded == 0)
                        {
                            var uListItem = UserList.FirstOrDefault();
                            if (uListItem != null)
                            {
                                var gcScheme = uListItem.GCSchemeList;
                                if (gcScheme != null)
                                {
                                    _entrySchemeList = new ObservableCollection<EntrySchemeItem>(gcScheme);
                                    SaveGcSchemeList();
                                }
                            }
                        }
                    }

                    // This local shadows the field of the same name; the field changes only
                    // through the NumberOfDownloaded property.
                    var _numberOfDownloaded = TellService.NumberOfDownloaded();

                    // A returned -1 hides the next-page button, and the IsMoreTenItem setter then
                    // zeroes NumberOfDownloaded.
                    if (_numberOfDownloaded == -1)
                    {
                        IsMoreTenItem = false;
                    }
                    else
                    {
                        // For an empty list the setter zeroes NumberOfDownloaded, but the
                        // assignment below then overwrites it with the returned count.
                        if (UserList.Count < 1)
                        {
                            IsMoreTenItem = false;
                        }
                        else
                        {
                            IsMoreTenItem = true;
                        }

                        NumberOfDownloaded = _numberOfDownloaded;
                    }
                }
            }
            else
            {
                // The no-permission path hides the progress bar itself. When IsCancelExecute is
                // set, it stays silent; otherwise it shows the problem text, or the permission
                // text together with an InvalidRuleMessage.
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
        /// Scans UserList for the first entry with an equal Name, so UserList must not be null. The
        /// merge in GetUsers calls it once per new user, which makes the merge cost the product of
        /// the two list sizes.
        /// </summary>
        public bool IsExistName(string name)
        {
            foreach (var item in UserList)
            {
                if (item.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        public MvxCommand<NewButtonItem> SelectedGcItemCommand
        {
            get { return new MvxCommand<NewButtonItem>(SelectedGcItemExecute); }
        }
        /// <summary>
        /// Switching gate items drops the loaded users, the selection and the cached permission, so
        /// the next load asks for permission again. The scheme list is replaced only when the new
        /// item has one. Paging state is not reset here.
        /// </summary>
        void SelectedGcItemExecute(NewButtonItem item)
        {
            SelectedItem = item;
            UserList = null;
            SelectedUserListItem = null;
            isPermission = false;
            if (item.GCSchemeList != null)
            {
                SelectedSchemeList = new ObservableCollection<EntrySchemeItem>(item.GCSchemeList);
            }
        }

        public MvxCommand<EntrySchemeItem> SelectedGcSchemeCommand
        {
            get { return new MvxCommand<EntrySchemeItem>(SelectedGcSchemeExecute); }
        }
        void SelectedGcSchemeExecute(EntrySchemeItem item)
        {
            SelectedGcSchemeItem = item;
        }

        public MvxCommand HideFilterPanelCommand
        {
            get { return new MvxCommand(HideFilterPanelExecute); }
        }
        void HideFilterPanelExecute()
        {
            // Flips the panel state; Up.png is shown while HideFilterPanel is true and Down.png
            // while it is false.
            HideFilterPanel = HideFilterPanel == false ? true : false;
            FilterImagePath = HideFilterPanel ? "/Assets/Filter/Up.png" : "/Assets/Filter/Down.png";
            FilterButtonText = SharedTextSource.GetText("ConnectUser");
        }

        public MvxCommand FilterCommand
        {
            get { return new MvxCommand(FilterExecute); }

        }
        /// <summary>
        /// Starts a new filtered search. Paging in TellService and here is reset, the list is
        /// cleared and the panel toggled, and only then is the phone checked. An invalid phone
        /// therefore still leaves the list empty and the panel toggled.
        /// </summary>
        void FilterExecute()
        {
            TellService.SetUsersNumberOfDownloaded(0);
            UserList = null;
            IsMoreTenItem = false;

            HideFilterPanelExecute();

            Regex regex = PhoneHelper.PhoneRegex;
            // An empty phone skips validation; a non-empty one must match PhoneHelper.PhoneRegex,
            // or only the PhoneNumberError box is shown.
            if (string.IsNullOrEmpty(PhoneNumber) || (!string.IsNullOrEmpty(PhoneNumber) && (regex.IsMatch(PhoneNumber))))
            {
                InvokeOnMainThread(() =>
                {
                    DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));

                    Task.Factory.StartNew(() =>
                    {
                        // UserList was cleared at the start of this method, so this check normally
                        // fetches permission again.
                        if (UserList == null || UserList.Count <= 0)
                        {
                            isPermission = TellService.GetPermission(SelectedItem).IsMeniVisible;
                        }

                        if (isPermission)
                        {
                            var nroInternet = NetworkService.CheckInternet();
                            if (nroInternet != NetworkEnum.None)
                            {
                                if (SelectedItem != null)
                                {
                                    // NumberOfDownloaded is zeroed so GetUsers treats the call as
                                    // a first page and saves the scheme list.
                                    NumberOfDownloaded = 0;
                                    GetUsers();

                                    InvokeOnMainThread(() =>
                                    {
                                        DialogService.HideProgressBar();
                                    });
                                }
                            }
                            else
                            {
                                DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                                DialogService.HideProgressBar();
                            }
                        }
                        else
                        {
                            DialogService.HideProgressBar();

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


                        TellService.ActProblemText = string.Empty;

                    });
                });
            }
            else
            {
                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("PhoneNumberError"));
            }
        }

        public MvxCommand<SpecificRuleEnum> SelectedSpecificRuleCommand
        {
            get { return new MvxCommand<SpecificRuleEnum>(SelectedSpecificRuleExecute); }
        }

        void SelectedSpecificRuleExecute(SpecificRuleEnum obj)
        {
            SelectedGcSpecificRule = obj;
        }

        public MvxCommand IsSchemeFilterCommand
        {
            get
            {

                // The first get creates the command and later gets return the same instance.
                return _isSchemeFilterCommand ?? (_isSchemeFilterCommand = new MvxCommand(
                    IsSchemeFilterCommandExecute));
            }
        }
        /// <summary>
        /// With the scheme filter off, GetUsers sends an empty scheme name even when a scheme is
        /// selected.
        /// </summary>
        void IsSchemeFilterCommandExecute()
        {
            IsVisibleScheme = !IsVisibleScheme;
        }

        public MvxCommand IsSpecRulFilterCommand
        {
            get
            {

                return _isSpecRulFilterCommand ?? (_isSpecRulFilterCommand = new MvxCommand(
                    IsSpecRulFilterCommandExecute));
            }
        }
        void IsSpecRulFilterCommandExecute()
        {
            IsVisibleSpecificRule = !IsVisibleSpecificRule;
        }
        #endregion

        #region Bindings...

        public string FilterImagePath
        {
            get
            {
                return _filterImagePath;
            }
            set
            {
                _filterImagePath = value;
                RaisePropertyChanged(() => FilterImagePath);
            }
        }

        public int SelectedGateIndex
        {
            get { return _selectedGateIndex; }
            set
            {
                _selectedGateIndex = value;
                RaisePropertyChanged(() => SelectedGateIndex);
            }
        }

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

        public List<EntrySchemeItem> GcEntrySchemeList
        {
            get
            {
                return _gcEntrySchemeList;
            }
            set
            {
                _gcEntrySchemeList = value;
                RaisePropertyChanged(() => GcEntrySchemeList);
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
        /// Replacing the collection raises PropertyChanged here. Add, Remove and Insert on the
        /// existing collection notify through CollectionChanged, which is why they are marshalled
        /// to the main thread elsewhere.
        /// </summary>
        public ObservableCollection<UserListItem> UserList
        {
            get
            {
                return _userList;
            }
            set
            {
                _userList = value;

                RaisePropertyChanged(() => UserList);
            }
        }

        public UserListItem SelectedUserListItem
        {
            get
            {
                return _selectedUserListItem;
            }
            set
            {
                _selectedUserListItem = value;
                RaisePropertyChanged(() => SelectedUserListItem);
            }
        }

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

        public EntrySchemeItem SelectedGcSchemeItem
        {
            get
            {
                return _selectedGcSchemeItem;
            }
            set
            {
                _selectedGcSchemeItem = value;
                RaisePropertyChanged(() => SelectedGcSchemeItem);
            }
        }

        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                // A non-empty value that matches CharacterHelper.CharacterRegex is rejected: the
                // field keeps its old value, and PropertyChanged is still raised so the bound text
                // box reads the old value back.
                if (!string.IsNullOrEmpty(value))
                {
                    Regex regex = CharacterHelper.CharacterRegex;
                    if (regex.IsMatch(value))
                    {
                        RaisePropertyChanged(() => UserName);

                        if (CurrentPlatform == PlatformEnum.Android)
                        {
                            // On Android the rejection is also published with the length of the
                            // kept name, or 0 when it is null.
                            var msg = new AndroidWrongCharacterMessage(this, _userName?.Length ?? 0);
                            MessengerService.Publish(msg);
                        }

                        InvokeOnMainThread(() =>
                        {
                            // The warning text is followed by the literal list of characters shown
                            // to the user.
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("CharacterHeader"), SharedTextSource.GetText("CharacterText") + "~^<>=|$&");
                        });
                    }
                    else
                    {
                        _userName = value;
                        RaisePropertyChanged(() => UserName);
                    }
                }
                else
                {
                    _userName = value;
                    RaisePropertyChanged(() => UserName);
                }
            }
        }

        public string NameText
        {
            get
            {
                return _nameText;
            }
            set
            {
                _nameText = value;
                RaisePropertyChanged(() => NameText);
            }
        }

        public string PhoneText
        {
            get
            {
                return _phoneText;
            }
            set
            {
                _phoneText = value;
                RaisePropertyChanged(() => PhoneText);
            }
        }

        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                _phoneNumber = value;
                RaisePropertyChanged(() => PhoneNumber);
            }
        }
        public string SchemeText
        {
            get
            {
                return _schemeText;
            }
            set
            {
                _schemeText = value;
                RaisePropertyChanged(() => SchemeText);
            }
        }

        public ObservableCollection<EntrySchemeItem> SelectedSchemeList
        {
            get
            {
                return _selectedSchemeList;
            }
            set
            {
                _selectedSchemeList = value;
                // An empty scheme list clears the picked scheme, so no scheme name from a previous
                // item reaches GetUserList. A null list leaves the picked scheme unchanged.
                if (value != null && value.Count == 0)
                {
                    SelectedGcSchemeItem = null;
                }
                RaisePropertyChanged(() => SelectedSchemeList);
            }
        }

        public bool HideFilterPanel
        {
            get
            {
                return _hideFilterPanel;
            }
            set
            {
                _hideFilterPanel = value;
                RaisePropertyChanged(() => HideFilterPanel);
            }
        }

        public string FilterButtonText
        {
            get
            {
                return _filterButtonText;
            }
            set
            {
                _filterButtonText = value;
                RaisePropertyChanged(() => FilterButtonText);
            }
        }

        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;
                RaisePropertyChanged(() => Filter);
            }
        }

        public bool IsVisibleScheme
        {
            get
            {
                return _isVisibleScheme;
            }
            set
            {
                _isVisibleScheme = value;
                RaisePropertyChanged(() => IsVisibleScheme);
            }
        }

        public string FilterScheme
        {
            get
            {
                return _filterScheme;
            }
            set
            {
                _filterScheme = value;
                RaisePropertyChanged(() => FilterScheme);
            }
        }

        public string SpecText
        {
            get
            {
                return _specText;
            }
            set
            {
                _specText = value;
                RaisePropertyChanged(() => SpecText);
            }
        }
        public bool IsVisibleSpecificRule
        {
            get
            {
                return _isVisibleSpecificRule;
            }
            set
            {
                _isVisibleSpecificRule = value;
                RaisePropertyChanged(() => IsVisibleSpecificRule);
            }
        }

        public SpecificRuleEnum SelectedGcSpecificRule
        {
            get
            {
                return _selectedGcSpecificRule;
            }
            set
            {
                _selectedGcSpecificRule = value;
                RaisePropertyChanged(() => SelectedGcSpecificRule);
            }
        }

        /// <summary>
        /// Every SpecificRuleEnum value once (the alias names repeat values), in value order, for
        /// the rule picker, whose position is cast to the enum.
        /// </summary>
        public object SpecificRuleList
        {
            get
            {
                // Each get builds a new deferred query; Distinct keeps the first of the equal
                // values that Enum.GetValues returns.
                var values = from e in Enum.GetValues(typeof(SpecificRuleEnum)).Cast<SpecificRuleEnum>().Distinct() select e;
                return values;
            }
        }

        public string SpecHeaderText
        {
            get
            {
                return _specHeaderText;
            }
            set
            {
                _specHeaderText = value;
                RaisePropertyChanged(() => SpecHeaderText);
            }
        }

        public bool IsMoreTenItem
        {
            get
            {
                return _isMoreTenItem;
            }
            // Hiding the next-page button also restarts paging by setting NumberOfDownloaded to 0;
            // setting it to true leaves the count unchanged.
            set
            {
                _isMoreTenItem = value;

                if (!_isMoreTenItem)
                {
                    NumberOfDownloaded = 0;
                }

                RaisePropertyChanged(() => IsMoreTenItem);
            }
        }

        public int NumberOfDownloaded
        {
            get
            {
                return _numberOfDownloaded;
            }
            // Holds the count that TellService.NumberOfDownloaded returned after the last load. It
            // is passed to GetUserList, and 0 marks a fresh load in GetUsers.
            set
            {
                _numberOfDownloaded = value;
                RaisePropertyChanged(() => NumberOfDownloaded);
            }
        }

        public string NextTenButtonText
        {
            get
            {
                return _nextTenButtonText;
            }

            set
            {
                _nextTenButtonText = value;
                RaisePropertyChanged(() => NextTenButtonText);
            }
        }
        #endregion
    }
}
