/*
 * Drives the screen that creates or edits one entry scheme, meaning a name plus a list of per-day
 * time items, for a gate-control item passed in as JSON. MvvmCross calls Prepare first to store
 * the parameters, then Initialize hands them to Init, which either loads an existing scheme (name
 * locked) or builds eight default days (name editable). IsEnableName then records which mode is
 * active. SaveExecute does its work on a background task: it checks the network, adds or updates
 * the scheme through TellService, reloads the item's scheme list, replaces the stored button entry
 * in Settings and publishes messages. The Name setter refuses values that match
 * CharacterHelper.CharacterRegex.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Commands;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using System.Threading.Tasks;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Models;
using GateControl.ViewModels.Bases;
using GateControl.Enums;
using GateControl.Services;
using GateControl.Utils;

namespace GateControl.ViewModels
{
	/// <summary>
	/// Takes InitParameters, whose Scheme and GcItem are JSON strings that may be null or empty.
	/// </summary>
	public class EditEntrySchemeViewModel : MainViewModel<InitParameters>
	{
		#region Fields
		/// <summary>
		/// Set by Prepare and read only in Initialize.
		/// </summary>
		InitParameters _initialParameter;
		NewButtonItem _gcItem;
		string _name;
		ObservableCollection<DaysItem> _daysList;
		/// <summary>
		/// Backing field for IsEnableName, which is true when creating a scheme and false when
		/// editing one.
		/// </summary>
		bool _isEnableName;
		#endregion

		#region Ctors
		public EditEntrySchemeViewModel(IViewModelParams param) : base(param)
		{
		    // Loads the text resources for the saved language before any SharedTextSource lookup
		    // on this screen.
		    param.Builder.LoadResources(Settings.SavedLanguage.ToString());
        }
		#endregion

		#region Methods
		public override void Prepare(InitParameters parameter) { _initialParameter = parameter; }
		public override async Task Initialize()
		{
			await base.Initialize();
			// Depends on Prepare having stored _initialParameter, since MvvmCross runs Prepare
			// before Initialize.
			Init(_initialParameter.Scheme,_initialParameter.GcItem);
		}

		/// <summary>
		/// A non-empty scheme is deserialized and its name locked; otherwise a fresh list is built
		/// and the name can be typed.
		/// </summary>
		public void Init(string scheme, string gcItem)
		{
			if (!string.IsNullOrEmpty(scheme))
			{
				var entrySchemeItem = JsonConvert.DeserializeObject<EntrySchemeItem>(scheme);
				Name = entrySchemeItem.Name;
				DaysList = entrySchemeItem.DaysList;
				IsEnableName = false;
			}
			else
			{
                // Eight entries, Monday to Sunday plus Holiday, each ending at 23:59 on the
                // default date, for example 0001-01-01 23:59.
                DaysList = new ObservableCollection<DaysItem>
                {
                    new DaysItem {Day = DaysEnum.Monday, ToTime = default(DateTime).AddHours(23).AddMinutes(59)},
                    new DaysItem {Day = DaysEnum.Tuesday, ToTime = default(DateTime).AddHours(23).AddMinutes(59)},
                    new DaysItem {Day = DaysEnum.Wednesday, ToTime = default(DateTime).AddHours(23).AddMinutes(59)},
                    new DaysItem {Day = DaysEnum.Thursday, ToTime = default(DateTime).AddHours(23).AddMinutes(59)},
                    new DaysItem {Day = DaysEnum.Friday, ToTime = default(DateTime).AddHours(23).AddMinutes(59)},
                    new DaysItem {Day = DaysEnum.Saturday, ToTime = default(DateTime).AddHours(23).AddMinutes(59)},
                    new DaysItem {Day = DaysEnum.Sunday, ToTime = default(DateTime).AddHours(23).AddMinutes(59)},
                    new DaysItem {Day = DaysEnum.Holiday, ToTime = default(DateTime).AddHours(23).AddMinutes(59)}
                };
                IsEnableName = true;
			}

		    // Runs in both modes, so loaded days and default days alike are marked as user-set.
		    foreach (var daysItem in DaysList)
		    {
		        daysItem.IsUserSet = true;
		    }

			// An empty or null gcItem leaves GcItem null.
			GcItem = !string.IsNullOrEmpty(gcItem) ? JsonConvert.DeserializeObject<NewButtonItem>(gcItem) : null;
		}
		#endregion

		#region CancelCommand
		/// <summary>
		/// Each read of the property returns a new command instance.
		/// </summary>
		public override MvxCommand CancelCommand => new MvxCommand(CancelExecute);
		void CancelExecute()
		{
			// Closes this view model; the save paths also use it to leave the screen after a
			// successful write.
			NavigationService.getInstance().Close(this);
		}
		#endregion

		#region SaveCommand
		public MvxCommand SaveCommand => new MvxCommand(SaveExecute);
		void SaveExecute()
		{
			// An empty name writes nothing and only shows the prompt asking the user to enter a
			// name.
			if (!string.IsNullOrEmpty(Name))
			{
	            InvokeOnMainThread(() =>
	            {
	                // The progress text depends on the mode: "WriteText" for a new scheme,
	                // "ModifiedText" for an edit.
	                DialogService.ShowProgressBar(IsEnableName
	                    ? SharedTextSource.GetText("WriteText")
	                    : SharedTextSource.GetText("ModifiedText"));
	                // The network and service calls run off the main thread after the progress bar
	                // is shown.
	                Task.Factory.StartNew(() =>
	                {
	                    if (NetworkService.CheckInternet() != NetworkEnum.None)
	                    {
	                        if (IsEnableName)
	                        {
	                            var entrySchemeItem = new EntrySchemeItem {Name = Name, DaysList = DaysList};
	                            var addResult = TellService.AddEntryScheme(GcItem, entrySchemeItem);
	                            // Problem text reported by the service takes precedence over the
	                            // returned string, and it is cleared after it is shown.
	                            if (!string.IsNullOrEmpty(TellService.ActProblemText))
	                            {
	                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"),
	                                        TellService.ActProblemText);
	                                TellService.ActProblemText = string.Empty;
	                                DialogService.HideProgressBar();
	                            }
	                            else if (addResult != string.Empty)
	                            {
	                                DialogService.HideProgressBar();
	                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"),
	                                    SharedTextSource.GetText("WriteUnSuccessfully") + " " + addResult);
	                            }
	                            else
	                            {
	                                // On success the item's scheme list is fetched again from the
	                                // service rather than built locally.
	                                var entrySchemaList = TellService.GetEntrySchema(GcItem, false);
	                                GcItem.GCSchemeList = new List<EntrySchemeItem>(entrySchemaList);
	                                var buttonList = Settings.SavedNewButtonList;
	                                // Finds the stored button by SimId and puts the updated item
	                                // back at the same index, so the list order stays the same.
	                                var savedGc =
	                                    buttonList.SingleOrDefault(x => x.SimId == GcItem.SimId);
	                                var index = buttonList.IndexOf(savedGc);
	                                buttonList.Remove(savedGc);
	                                buttonList.Insert(index, GcItem);
	                                // Assigns the changed list back to the setting so the
	                                // replacement is stored.
	                                Settings.SavedNewButtonList = buttonList;
	                                MessengerService.Publish(new SelectedGateControlMessage(
	                                    this,
	                                    index,
	                                    GcItem,
	                                    GcItem.GCSchemeList));
	                                DialogService.HideProgressBar();
	                                CancelExecute();
	                                // Sent after the screen closes, carrying the new scheme and
	                                // the add/edit flag.
	                                MessengerService.Publish(new AddSchemeListMessage(this, entrySchemeItem, IsEnableName));
	                            }
	                        }
	                        else
	                        {
	                            // The update path mirrors the add path, but it leaves hiding the
	                            // progress bar to the common step after the branches.
	                            var entrySchemeItem = new EntrySchemeItem {Name = Name, DaysList = DaysList};
	                            var updateResult = TellService.UpdateEntryScheme(GcItem, entrySchemeItem);
	                            if (!string.IsNullOrEmpty(TellService.ActProblemText))
	                            {
	                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"),
	                                    TellService.ActProblemText);
	                                TellService.ActProblemText = string.Empty;
	                            }
	                            else if (updateResult != string.Empty)
	                            {
	                                DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"),
	                                    SharedTextSource.GetText("ModifieduNSuccessfully") + updateResult);
	                            }
	                            else
	                            {
	                                var entrySchemaList = TellService.GetEntrySchema(GcItem, false);
	                                GcItem.GCSchemeList = new List<EntrySchemeItem>(entrySchemaList);
	                                var buttonList = Settings.SavedNewButtonList;
	                                var savedGc =
	                                    buttonList.SingleOrDefault(x => x.SimId == GcItem.SimId);
	                                var index = buttonList.IndexOf(savedGc);
	                                buttonList.Remove(savedGc);
	                                buttonList.Insert(index, GcItem);
	                                Settings.SavedNewButtonList = buttonList;
	                                MessengerService.Publish(new SelectedGateControlMessage(
	                                    this,
	                                    index,
	                                    GcItem,
	                                    GcItem.GCSchemeList));
	                                CancelExecute();
	                                MessengerService.Publish(new AddSchemeListMessage(this, entrySchemeItem,
	                                    IsEnableName));
	                            }
	                        }
	                    }
	                    else
	                    {
	                        DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), 
	                            SharedTextSource.GetText("InternetText"));
	                    }
	                    // Runs after every branch, including the no-network case, so the progress
	                    // bar is always dismissed and the problem text reset.
	                    DialogService.HideProgressBar();
	                    TellService.ActProblemText = string.Empty;
	                });
	            });
			}
			else
			{
                DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"),
                    SharedTextSource.GetText("EditNameText"));
			}
        }
		#endregion

		#region Properties

		/// <summary>
		/// May be null when no item JSON was supplied.
		/// </summary>
		public NewButtonItem GcItem { get { return _gcItem; } set { _gcItem = value; RaisePropertyChanged(() => GcItem); } }
		public string Name
		{ 
			get { return _name; }
			set
			{ 
				if (!string.IsNullOrEmpty(value))
				{
					// A matching value is not stored; raising the change makes bindings read the
					// previous _name back.
					if (CharacterHelper.CharacterRegex.IsMatch(value))
					{
						RaisePropertyChanged(() => Name);
						// On Android the message carries the previous name's length, or 0 when
						// there is no name yet.
						if (CurrentPlatform == PlatformEnum.Android) { MessengerService.Publish(new AndroidWrongCharacterMessage(this, _name?.Length ?? 0)); }
						InvokeOnMainThread(() =>
			            {
				            DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("CharacterHeader"),
					            SharedTextSource.GetText("CharacterText") + "~^<>=|$&");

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
					// Null or empty values are stored directly, so the user can clear the field.
					_name = value; 
					RaisePropertyChanged(() => Name);
				}
			}
		}
		/// <summary>
		/// The list object is replaced as a whole; SaveExecute sends this same collection to the
		/// service.
		/// </summary>
		public ObservableCollection<DaysItem> DaysList { get { return _daysList; } set { _daysList = value; RaisePropertyChanged(() => DaysList); } }
		/// <summary>
		/// Also decides whether SaveExecute calls AddEntryScheme or UpdateEntryScheme.
		/// </summary>
		public bool IsEnableName { get { return _isEnableName; } set { _isEnableName = value; RaisePropertyChanged(() => IsEnableName); } }
		#endregion
	}
}
