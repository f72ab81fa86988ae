/*
 * Drives a screen that creates or edits one timer entry for a device item. Prepare keeps the
 * navigation parameters, and Initialize then hands their JSON timer and device strings to Init.
 * Init fills the bindable properties either from a deserialized TimerControlItem or with a fresh
 * list of eight day entries. The IsEnableName flag is set there: true when creating, false when
 * editing. SaveExecute later reads that flag to choose between TellService.AddTimeControl and
 * UpdateTimeControl on a background task. On success it closes the screen and publishes an
 * AddTimerListMessage.
 */
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using MvvmCross.Commands;
using GateControl.Utils;
using MvvmCross.ViewModels;
using GateControl.ViewModels.Bases;

namespace GateControl.ViewModels
{
    public class EditTimerControlViewModel : MainViewModel<InitParameters>
    {
        /// <summary>
        /// Written by Prepare and read only by Initialize, so Prepare has to run first or
        /// Initialize dereferences a null parameter.
        /// </summary>
        private InitParameters _initialParameter;

        /// <summary>
        /// Backing fields for the two toggle commands, created on first read so each later read
        /// returns the same instance. CancelCommand and SaveCommand instead build a new command on
        /// every read.
        /// </summary>
        private MvxCommand _out1IsCheckedCommand;
        private MvxCommand _out2IsCheckedCommand;

        private string _name;
        private ObservableCollection<DaysItem> _daysList;
        private NewButtonItem _gcItem;
        private bool _isEnableName;
        private bool _isVisibleOuts;
        private bool _isOut1;
        private bool _isOut2;

        /// <summary>
        /// Loads string resources for the saved language at construction, so SharedTextSource
        /// lookups made later by this screen use that language.
        /// </summary>
        public EditTimerControlViewModel(IViewModelParams param) : base(param)
        {
            param.Builder.LoadResources(Settings.SavedLanguage.ToString());
        }

        public override void Prepare(InitParameters parameter)
        {
            _initialParameter = parameter;
        }

        public async override Task Initialize()
        {
            await base.Initialize();
            // Runs after base initialization, so the services used by Init and its property
            // setters are already available.
            Init(_initialParameter.Timer, _initialParameter.GcItem);
        }

        /// <summary>
        /// A null or empty timer string means create mode; anything else is parsed as an existing
        /// TimerControlItem and puts the screen in edit mode.
        /// </summary>
        public void Init(string timer, string gcItem)
        {
            if (!string.IsNullOrEmpty(timer))
            {
                var timerControlItem = JsonConvert.DeserializeObject<TimerControlItem>(timer);
                IsOut1 = timerControlItem.IsOut1;
                IsOut2 = timerControlItem.IsOut2;
                Name = timerControlItem.Name;
                DaysList = timerControlItem.DaysList;
                // Edit mode: IsEnableName false makes SaveExecute call UpdateTimeControl and show
                // the "ModifiedText" progress text.
                IsEnableName = false;
            }
            else
            {
                // Create mode: one entry for each weekday plus a Holiday entry, eight in total,
                // with every other DaysItem field left at its default.
                DaysList = new ObservableCollection<DaysItem>
                    {
                        new DaysItem { Day = DaysEnum.Monday, },
                        new DaysItem { Day = DaysEnum.Tuesday, },
                        new DaysItem { Day = DaysEnum.Wednesday, },
                        new DaysItem { Day = DaysEnum.Thursday, },
                        new DaysItem { Day = DaysEnum.Friday, },
                        new DaysItem { Day = DaysEnum.Saturday, },
                        new DaysItem { Day = DaysEnum.Sunday, },
                        new DaysItem { Day = DaysEnum.Holiday, }
                    };
                IsEnableName = true;
                IsOut1 = false;
                IsOut2 = false;
            }
            // Runs after both branches, so loaded day entries and freshly created ones alike end
            // up with IsUserSet true.
            foreach (DaysItem daysItem in DaysList)
            {
                daysItem.IsUserSet = true;
            }
            // A null or empty device string leaves GcItem null, and IsVisibleOuts then keeps its
            // current value.
            GcItem = !string.IsNullOrEmpty(gcItem) ? JsonConvert.DeserializeObject<NewButtonItem>(gcItem) : null;
            if (GcItem != null)
            {
                // True only for GcMode 1 or 2. For example, GcMode 2 gives true, while 0 or 3
                // gives false.
                IsVisibleOuts = GcItem.GcMode < 3 && GcItem.GcMode > 0;
            }
        }

        public override MvxCommand CancelCommand => new MvxCommand(CancelExecute);

        private void CancelExecute()
        {
            // Closes this view model through the navigation singleton. Both Cancel and a
            // successful save end here.
            NavigationService.getInstance().Close(this);
        }

        public MvxCommand SaveCommand => new MvxCommand(SaveExecute);

        /// <summary>
        /// Requires a non-empty Name; otherwise only a prompt is shown and nothing is sent.
        /// </summary>
        private void SaveExecute()
        {
            if (!string.IsNullOrEmpty(Name))
            {
                // The progress bar is shown on the main thread, and the network work then runs on
                // a separate task started from there. The dialog calls inside that task run on the
                // task's thread.
                InvokeOnMainThread(() =>
                                   {
                                       // Chooses the progress text by mode: "WriteText" when
                                       // creating, "ModifiedText" when editing.
                                       DialogService.ShowProgressBar(IsEnableName ? SharedTextSource.GetText("WriteText") : SharedTextSource.GetText("ModifiedText"));
                                       Task.Factory.StartNew(() =>
                                                             {
                                                                 // With no network connection, only the internet
                                                                 // dialog is shown, and the shared cleanup at the end
                                                                 // still runs.
                                                                 if (NetworkService.CheckInternet() != NetworkEnum.None)
                                                                 {
                                                                     if (IsEnableName)
                                                                     {
                                                                         // The item is rebuilt from the current bound
                                                                         // properties. DaysList goes in by reference, so
                                                                         // these are the same DaysItem objects the view
                                                                         // edited.
                                                                         var timerControlItem = new TimerControlItem()
                                                                         {
                                                                             Name = Name,
                                                                             DaysList = DaysList,
                                                                             IsOut1 = IsOut1,
                                                                             IsOut2 = IsOut2,
                                                                             IsVisibleOuts = IsVisibleOuts
                                                                         };

                                                                         // An empty returned string means success.
                                                                         // ActProblemText is checked first, so a problem
                                                                         // reported there wins over the returned answer.
                                                                         var saveDatasAnswer = TellService.AddTimeControl(GcItem, timerControlItem);

                                                                         if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                                                         {
                                                                             DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                                             // Cleared at once so the next operation does not
                                                                             // show this message again.
                                                                             TellService.ActProblemText = string.Empty;
                                                                             DialogService.HideProgressBar();
                                                                         }
                                                                         else if (saveDatasAnswer != string.Empty)
                                                                         {
                                                                             DialogService.HideProgressBar();
                                                                             // The returned non-empty answer follows the
                                                                             // localized failure text after a single space.
                                                                             DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("WriteUnSuccessfully") + " " + saveDatasAnswer);
                                                                         }
                                                                         else
                                                                         {
                                                                             // Success: close, hide progress and publish the item
                                                                             // with IsEnableName true, marking it for receivers
                                                                             // as newly added.
                                                                             CancelExecute();
                                                                             DialogService.HideProgressBar();
                                                                             MessengerService.Publish(new AddTimerListMessage(this, timerControlItem, IsEnableName));
                                                                         }
                                                                     }
                                                                     else
                                                                     {
                                                                         var timerControlItem = new TimerControlItem()
                                                                         {
                                                                             Name = Name,
                                                                             DaysList = DaysList,
                                                                             IsOut1 = IsOut1,
                                                                             IsOut2 = IsOut2,
                                                                             IsVisibleOuts = IsVisibleOuts
                                                                         };

                                                                         // Update path. It mirrors the add path, except that
                                                                         // the ActProblemText branch leaves hiding the
                                                                         // progress bar to the shared cleanup below.
                                                                         string saveDatasAnswer = TellService.UpdateTimeControl(GcItem, timerControlItem);
                                                                         if (!string.IsNullOrEmpty(TellService.ActProblemText))
                                                                         {
                                                                             DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), TellService.ActProblemText);
                                                                             TellService.ActProblemText = string.Empty;
                                                                         }
                                                                         else if (saveDatasAnswer != string.Empty)
                                                                         {
                                                                             DialogService.HideProgressBar();
                                                                             // The returned answer is appended directly to the
                                                                             // localized text, with no separator.
                                                                             DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ModifieduNSuccessfully") + saveDatasAnswer);
                                                                         }
                                                                         else
                                                                         {
                                                                             DialogService.HideProgressBar();
                                                                             CancelExecute();
                                                                             // IsEnableName is false here, so receivers of the
                                                                             // message can tell this was an edit.
                                                                             MessengerService.Publish(new AddTimerListMessage(this, timerControlItem, IsEnableName));
                                                                         }
                                                                     }
                                                                 }
                                                                 else
                                                                 {
                                                                     DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
                                                                 }
                                                                 // Runs after every branch, including those that
                                                                 // already hid the progress bar. The repeated hide
                                                                 // and the clearing of ActProblemText are part of
                                                                 // every path.
                                                                 DialogService.HideProgressBar();
                                                                 TellService.ActProblemText = string.Empty;
                                                             });
                                   });
            }
            else
            {
                // Reached only when Name is null or empty.
                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("EditNameText"));
            }
        }

        public MvxCommand Out1IsCheckedCommand => _out1IsCheckedCommand ?? (_out1IsCheckedCommand = new MvxCommand(Out1IsCheckedCommandExecute));

        private void Out1IsCheckedCommandExecute()
        {
            // Each execution flips the flag. The value is stored only when SaveExecute builds the
            // item.
            IsOut1 = !IsOut1;
        }

        public MvxCommand Out2IsCheckedCommand => _out2IsCheckedCommand ?? (_out2IsCheckedCommand = new MvxCommand(Out2IsCheckedCommandExecute));

        private void Out2IsCheckedCommandExecute()
        {
            IsOut2 = !IsOut2;
        }

        #region Get && Set

        /// <summary>
        /// A non-empty value that matches CharacterHelper.CharacterRegex is rejected: _name keeps
        /// its old value, but PropertyChanged still fires so the bound view reads the old name
        /// back. A dialog then lists the characters. Null or empty values are stored without a
        /// check.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (CharacterHelper.CharacterRegex.IsMatch(value))
                    {
                        RaisePropertyChanged(() => Name);
                        if (CurrentPlatform == PlatformEnum.Android)
                        {
                            // Sends the length of the kept name, or 0 when there is none yet, for
                            // the Android view to use.
                            MessengerService.Publish(new AndroidWrongCharacterMessage(this, _name?.Length ?? 0));
                        }
                        InvokeOnMainThread(() =>
                        {
                            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("CharacterHeader"), SharedTextSource.GetText("CharacterText") + "~^<>=|$&");
                        });
                    }
                    else
                    {
                        _name = value;
                        RaisePropertyChanged(() => Name);
                    }
                }
                else
                {
                    _name = value;
                    RaisePropertyChanged(() => Name);
                }

            }
        }

        /// <summary>
        /// Replacing the collection raises a notification. In edit mode Init assigns the
        /// deserialized collection itself rather than a copy.
        /// </summary>
        public ObservableCollection<DaysItem> DaysList
        {
            get => _daysList;
            set
            {
                _daysList = value;
                RaisePropertyChanged(() => DaysList);
            }
        }

        public NewButtonItem GcItem
        {
            get => _gcItem;
            set
            {
                _gcItem = value;
                RaisePropertyChanged(() => GcItem);
            }
        }

        /// <summary>
        /// True in create mode and false in edit mode. SaveExecute uses it to pick the TellService
        /// call, the progress text and the flag sent in AddTimerListMessage.
        /// </summary>
        public bool IsEnableName
        {
            get => _isEnableName;
            set
            {
                _isEnableName = value;
                RaisePropertyChanged(() => IsEnableName);
            }
        }

        /// <summary>
        /// Set only by Init when a device item is present, and copied into each saved
        /// TimerControlItem.
        /// </summary>
        public bool IsVisibleOuts
        {
            get => _isVisibleOuts;
            set
            {
                _isVisibleOuts = value;
                RaisePropertyChanged(() => IsVisibleOuts);
            }
        }

        /// <summary>
        /// Toggled by Out1IsCheckedCommand and loaded from an existing timer by Init.
        /// </summary>
        public bool IsOut1
        {
            get => _isOut1;
            set
            {
                _isOut1 = value;
                RaisePropertyChanged(() => IsOut1);
            }
        }

        /// <summary>
        /// Toggled by Out2IsCheckedCommand and loaded from an existing timer by Init.
        /// </summary>
        public bool IsOut2
        {
            get => _isOut2;
            set
            {
                _isOut2 = value;
                RaisePropertyChanged(() => IsOut2);
            }
        }
        #endregion
    }
}
