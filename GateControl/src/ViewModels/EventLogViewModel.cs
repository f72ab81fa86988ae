/*
 * Drives an event-log screen for a selected gate. The constructor subscribes to messenger messages
 * for language, theme, gate-list, empty-list and gate-selection changes, and seeds a date/time
 * range. The range setters reject any range whose start falls after its end. The Connect, Filter
 * and NextTen commands show a progress bar, check the network on a pool task and query
 * TellService. Filter and NextTen go through GetEventLogs, which merges pages into EventLogList
 * and keeps originalEventList as a reversed copy, with NumberOfDownloaded carrying the paging
 * offset between calls. The email command turns the shown list into text and shares or emails it.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.Utils;
using GateControl.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Email;
using MvvmCross.Plugin.Messenger;

namespace GateControl.ViewModels
{
	/// <summary>
	/// EventLog view model.
	/// </summary>
	public class EventLogViewModel : MainViewModel<InitParameters>
	{
		#region Private variables

		/// <summary>
		/// MvvmCross messenger subscriptions are held weakly by default and end when their token is
		/// collected, so these fields keep the five subscriptions alive for the life of the view
		/// model.
		/// </summary>
		private MvxSubscriptionToken _token;
		private MvxSubscriptionToken _refreshToken;
		private MvxSubscriptionToken _tokenDesign;
		private MvxSubscriptionToken _tokenEnabled;
		private MvxSubscriptionToken _tokenSelectGateControl;

		/// <summary>
		/// Holds the loaded entries in the opposite order to EventLogList. GetEventLogs copies it
		/// back into EventLogList before paging, so any reversal made by ListInverseCommand is
		/// replaced on the next load. Null means nothing is loaded; Filter, Connect, gate selection
		/// and ListEmptyMessage reset it to null.
		/// </summary>
		private ObservableCollection<EventLogItem> originalEventList;

		#endregion

		#region Public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EventLogViewModel"/> class.
		/// </summary>
		/// <param name="param">Parameter.</param>
		public EventLogViewModel(IViewModelParams param) : base(param)
		{
			// Resources for the saved language are loaded before InitializeText reads any text, so
			// the first texts shown come from that language.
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
			// With saved gates the gate list is filled and the log type index starts at 0; with
			// none, both picker indexes are set to -1, the unselected index.
			if (Settings.SavedNewButtonList.Count > 0)
			{
				GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
				SelectedLogTypeIndex = 0;
			}
			else
			{
				SelectedGateIndex = -1;
				SelectedLogTypeIndex = -1;
			}

			// Rebuilds the gate list from the saved settings without touching SelectedItem or the
			// loaded entries.
			_refreshToken = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<RefreshMainScreenListMessage>((message) =>
			{
				GcList = new ObservableCollection<NewButtonItem>(Settings.SavedNewButtonList);
			});


			// Returns the screen to its unconnected state. Assigning IsMoreTenItem false also
			// zeroes NumberOfDownloaded, and with HideFilterPanel false the arrow image resolves
			// to Down.
			_tokenEnabled = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<ListEmptyMessage>((message) =>
			{
				originalEventList = null;
				EventLogList = null;
				IsEnableControls = false;
				HideFilterPanel = false;
				IsMoreTenItem = false;
				FilterImagePath = HideFilterPanel ? "/Assets/Filter/Up.png" : "/Assets/Filter/Down.png";
				FilterButtonText = SharedTextSource.GetText("ConnectEventLog");
			});


			// A gate chosen elsewhere sets both the index and the item, but unlike
			// SelectedItemExecute it leaves the loaded entries in place.
			_tokenSelectGateControl = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SelectedGateControlMessage>((message) =>
			{
				SelectedGateIndex = message.Index;
				SelectedItem = message.SelectedGc;
			});

			// The order matters. FromTime and ToTime are assigned while FromDate and ToDate still
			// hold their default year 1, so their setters store the value without range checks.
			// FromDate and ToDate then take the same unchecked branch because their own stored
			// year is still 1. If FromDate were set first, the FromTime setter would compare today
			// against a year-1 ToDate and show the error dialog instead of storing.
			FromTime = DateTime.Now;
			var timeToGo = new TimeSpan(0, 0, 0);
			// Keeps only the date part, so a current time of 14:35 becomes 00:00 of today.
			FromTime = FromTime.Date + timeToGo;
			ToTime = DateTime.Now;

			FromDate = DateTime.Now.Date;
			ToDate = DateTime.Now.Date;

			// Each assignment to the Android dates calls setDates, so FromDateStr and ToDateStr
			// already track midnight-today and now before the explicit call below.
			AndroidFromDate = DateTime.Now;
			timeToGo = new TimeSpan(0, 0, 0);
			AndroidFromDate = AndroidFromDate.Date + timeToGo;
			AndroidToDate = DateTime.Now;

			IsEnableControls = false;
			HideFilterPanel = false;
			// On iOS both filter sections start visible; elsewhere they start hidden and are
			// switched with IsDateFilterCommand and IsTypesFilterCommand.
			IsVisibleDates = CurrentPlatform == PlatformEnum.iOS;
			IsVisibleTypes = CurrentPlatform == PlatformEnum.iOS;
			FilterImagePath = "/Assets/Filter/Down.png";
			IsMoreTenItem = false;
			InitializeDesign();

			// Passes 0 to the service counter that GetEventLogs later reads with
			// EvengLogNumberOfDownloaded and compares against zero.
			TellService.SetEvengLogNumberOfDownloaded(0);
			setDates();
			IsVisibleEvents = false;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The theme is reapplied before InitializeDesign so the design values are rebuilt from the
		/// newly saved theme.
		/// </summary>
		private void RefreshDesign()
		{
			Theme(Settings.SavedTheme);
			InitializeDesign();
		}

		/// <summary>
		/// A language change only re-reads texts; loaded entries and filters are kept.
		/// </summary>
		private void Refresh()
		{
			InitializeText();
		}

		/// <summary>
		/// Screen-specific labels come from TextSource and shared ones from SharedTextSource.
		/// FilterButtonText is reset here as well, so a refresh replaces whatever text it held
		/// before.
		/// </summary>
		private void InitializeText()
		{
			StartDate = TextSource.GetText("StartDate");
			EndDate = TextSource.GetText("EndDate");
			Filter = SharedTextSource.GetText("Filter");
			Send = SharedTextSource.GetText("Email");
			Connect = SharedTextSource.GetText("ConnectEventLog");
			EventTypeText = SharedTextSource.GetText("EventTypeText");
			NameText = SharedTextSource.GetText("NameText");
			FilterButtonText = SharedTextSource.GetText("ConnectEventLog");
			FilterDate = TextSource.GetText("FilterDate");
			FilterType = TextSource.GetText("FilterType");
			NextTenButtonText = SharedTextSource.GetText("NextTenLoadText");
		}

		/// <summary>
		/// Checks whether a log string falls in the range at month granularity. The string is split
		/// on '-' and fields 1 and 2 are parsed as year and month, so it needs at least three parts
		/// with integers in those places, or parsing throws. Day and time are ignored and both ends
		/// are inclusive. With from and to in the same year, from month 3 and to month 7, item
		/// month 5 or 7 gives true and month 8 gives false. A from year later than the to year
		/// always gives false.
		/// </summary>
		private bool IsGoodLog(string actLog, DateTime fromDate, DateTime toDate)
		{
			var fromYear = fromDate.Year;
			var fromMonth = fromDate.Month;
			var toYear = toDate.Year;
			var toMonth = toDate.Month;
			var logItemDate = actLog.Split(new[] { '-' });
			var itemYear = int.Parse(logItemDate[1]);
			var itemMonth = int.Parse(logItemDate[2]);
			// Years strictly between the two ends accept any month; the branches below handle
			// items in the first or last year, where the month must be on or after the from month,
			// or on or before the to month.
			if (itemYear > fromYear && itemYear < toYear)
			{
				return true;
			}
			else if (itemYear == fromYear && itemYear < toYear)
			{
				if (itemMonth >= fromMonth)
				{
					return true;
				}
			}
			else if (itemYear > fromYear && itemYear == toYear)
			{
				if (itemMonth <= toMonth)
				{
					return true;
				}
			}
			else if (itemYear == fromYear && itemYear == toYear)
			{
				if (itemMonth > fromMonth && itemMonth < toMonth)
				{
					return true;
				}
				else if (itemMonth == fromMonth && itemMonth < toMonth)
				{
					return true;
				}
				else if (itemMonth > fromMonth && itemMonth == toMonth)
				{
					return true;
				}
				else if (itemMonth == fromMonth && itemMonth == toMonth)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Formats both Android dates with the current culture's short date pattern plus a 24-hour
		/// HH:mm time. Both Android date setters call it, so the strings stay in step with either
		/// change.
		/// </summary>
		public void setDates()
		{
			FromDateStr = AndroidFromDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " HH:mm");
			ToDateStr = AndroidToDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " HH:mm");
		}

		#endregion

		#region Commands

		/// <summary>
		/// Gets the email command.
		/// </summary>
		/// <value>The email command.</value>
		public MvxCommand EmailCommand
		{
			get
			{
				// Each read of this getter builds a new command instance, as do the other
				// non-cached command getters.
				return new MvxCommand(EmailExecute);
			}
		}

		/// <summary>
		/// Each entry becomes six lines (time, result, user name, id, type, share) followed by a
		/// blank line. The text is only sent when it is at most 32768 characters. iOS uses
		/// DialogService.ShareString and shows an error text if that throws. Other platforms open
		/// an email draft whose subject is the gate name plus " - EventLog". With no list loaded,
		/// the user is told to connect first.
		/// </summary>
		private void EmailExecute()
		{
			if (EventLogList != null)
			{
				var strBuilder = new StringBuilder();
				foreach (var item in EventLogList)
				{
					strBuilder.AppendLine(item.Dtime);
					strBuilder.AppendLine(item.Res);
					strBuilder.AppendLine(item.Uname);
					strBuilder.AppendLine(item.Eid);
					strBuilder.AppendLine(item.Type);
					strBuilder.AppendLine(item.Share);
					strBuilder.AppendLine();
				}
				// StringBuilder.Length counts characters, so at about 300 characters per entry
				// roughly 109 entries fit before the length message is shown instead.
				if (strBuilder.Length <= 32768)
				{
					if (CurrentPlatform == PlatformEnum.iOS)
					{
						try
						{
							DialogService.ShareString(strBuilder.ToString());
						}
						catch (Exception)
						{
							DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("iOSEmailError"));
						}
					}
					else
					{
						Email.ComposeEmail(string.Empty, string.Empty, SelectedItem.GateName + " - EventLog", strBuilder.ToString(), false, null);
					}
				}
				else
				{
					DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("EmailLongText"));
				}
			}
			else
			{
				DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ConnectGc"));
			}
		}

		public MvxCommand NextTenCommand
		{
			get
			{
				return new MvxCommand(NextTenExecute);
			}
		}

		/// <summary>
		/// Unlike FilterExecute, this keeps NumberOfDownloaded, so GetEventLogs requests the page
		/// after the stored offset and merges it with the restored entries. The progress bar is
		/// shown from the main thread and the fetch runs on a pool task. ActProblemText is cleared
		/// at the end of every attempt, whatever the branch.
		/// </summary>
		private void NextTenExecute()
		{
			InvokeOnMainThread(() =>
			{
				DialogService.ShowProgressBar(SharedTextSource.GetText("Loading"));
				Task.Factory.StartNew(() =>
				{
					// When no gate is selected, nothing is fetched and the progress bar is hidden.
					if (NetworkService.CheckInternet() != NetworkEnum.None)
					{
						if (SelectedItem != null)
						{
							GetEventLogs();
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
			}, forceInvocation: true);
		}

		public MvxCommand ListInverseCommand
		{
			get
			{
				return new MvxCommand(ListInverseExecute);
			}
		}

		/// <summary>
		/// An empty or missing list is left alone, so reversing never turns an empty list into a
		/// new collection.
		/// </summary>
		private void ListInverseExecute()
		{
			//FIFO -> LIFO
			if (EventLogList != null && EventLogList.Count > 0)
			{
				reverseEventList(EventLogList);
			}
		}

		/// <summary>
		/// Builds a reversed copy and assigns it as a new collection, so the EventLogList setter
		/// raises its change and updates IsVisibleEvents. The argument is not modified; for example
		/// [A, B, C] yields a list of [C, B, A].
		/// </summary>
		private void reverseEventList(ObservableCollection<EventLogItem> eventLogList)
		{
			var newReveredEventLogList = new ObservableCollection<EventLogItem>();
			for (int i = eventLogList.Count - 1; i >= 0; i--)
			{
				newReveredEventLogList.Add(eventLogList[i]);
			}
			EventLogList = new ObservableCollection<EventLogItem>(newReveredEventLogList);
		}

		/// <summary>
		/// Gets the filter command.
		/// </summary>
		/// <value>The filter command.</value>
		public MvxCommand FilterCommand
		{
			get
			{
				return new MvxCommand(FilterExecute);
			}
		}

		/// <summary>
		/// Starts a fresh filtered load. The service counter is zeroed, and IsMoreTenItem false
		/// also zeroes NumberOfDownloaded. The filter panel toggles and both lists are cleared so
		/// GetEventLogs sees no earlier entries. Next, the time pickers are merged into the dates
		/// with seconds dropped: a FromDate day with FromTime 08:30 becomes that day at 08:30:00.
		/// These assignments pass through the range-checking setters, so an out-of-order pair keeps
		/// the old value and shows the error text.
		/// </summary>
		private void FilterExecute()
		{
			TellService.SetEvengLogNumberOfDownloaded(0);
			IsMoreTenItem = false;

			HideFilterPanelExecute();
			originalEventList = null;
			EventLogList = null;

			FromDate = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day,
									FromTime.Hour, FromTime.Minute, 0);
			ToDate = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day,
									ToTime.Hour, ToTime.Minute, 0);
			InvokeOnMainThread(() =>
			{
				DialogService.ShowProgressBar(SharedTextSource.GetText("Loading"));
				Task.Factory.StartNew(() =>
				{
					if (NetworkService.CheckInternet() != NetworkEnum.None)
					{
						if (SelectedItem != null)
						{
							// Zeroed again inside the task so GetEventLogs treats this call as the
							// first page.
							NumberOfDownloaded = 0;
							GetEventLogs();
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
			}, forceInvocation: true);
		}

		/// <summary>
		/// Runs on the pool task of Filter or NextTen. It first restores EventLogList from
		/// originalEventList. If this is a first-page call and the restored list already holds at
		/// least the service's total, both lists are cleared so the new result replaces them. It
		/// then refreshes the gate's permission, reports login or permission problems, or fetches
		/// one page and merges it. It finishes by updating NumberOfDownloaded and IsMoreTenItem for
		/// the next call.
		/// </summary>
		private void GetEventLogs()
		{
			if (originalEventList != null && originalEventList.Count > 0)
			{
				EventLogList = new ObservableCollection<EventLogItem>(originalEventList);
			}
			if (EventLogList != null)
			{
				// When the service counter is positive, it is copied into NumberOfDownloaded after
				// the reset check, which becomes the offset for the fetch below; otherwise the
				// local offset is kept.
				if (TellService.EvengLogNumberOfDownloaded() > 0)
				{
					if (NumberOfDownloaded == 0 && EventLogList.Count >= TellService.GetAllItemEventLogs())
					{
						originalEventList = null;
						EventLogList = null;
					}
					NumberOfDownloaded = TellService.EvengLogNumberOfDownloaded();
				}
				else
				{
					if (NumberOfDownloaded == 0 && EventLogList.Count >= TellService.GetAllItemEventLogs())
					{
						originalEventList = null;
						EventLogList = null;
					}
				}
			}

			// The gate returned by GetPermission replaces SelectedItem, and its IsMeniVisible and
			// IsSuccessfulLoginToGC flags drive the branches below.
			SelectedItem = TellService.GetPermission(SelectedItem);

			if (SelectedItem.IsMeniVisible)
			{
				if (!SelectedItem.IsSuccessfulLoginToGC)
				{

					// Error codes are held as strings, so the two status codes are compared
					// through their integer text.
					if (TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRDEVID).ToString() || TellService.ActErrorCodeStrText == ((int)StatusCodesEnum.NoSRCAUTH).ToString())
					{
						DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("AuthenticationProblem") + " (" + TellService.ActErrorCodeStrText + ")");
					}
					else
					{
						// The connection-problem text is only shown when the gate's status differs
						// from the StCdList0a text.
						if (SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0a") != SelectedItem.StatusInfoGCConnection)
						{
							DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("StCd304"));
						}
					}
				}
				else
				{
					var eList = new ObservableCollection<EventLogItem>();

					// With no log type chosen, an empty type code is sent.
					var logtype = string.Empty;
					if (SelectedLogTypeItem != null)
					{
						logtype = SelectedLogTypeItem.Code;
					}

					// Sends the current offset, gate, full date-time range, type code and Name,
					// plus the visibility flags of the date and type sections.
					var eLogs = new ObservableCollection<EventLogItem>(TellService
						.GetEventLog(NumberOfDownloaded, SelectedItem,
						FromDate, ToDate,
						logtype,
						Name, true, IsVisibleDates, IsVisibleTypes));

					// The service result is copied in reverse into eList. reverseEventList then
					// reverses it again, so EventLogList ends up in the service's order and
					// originalEventList in the opposite order.
					for (int i = eLogs.Count - 1; i >= 0; i--)
					{
						eList.Add(eLogs[i]);
					}
					IsEnableControls = true;

					if (EventLogList != null)
					{
						// With an empty restored list, the info text is shown unless
						// IsCancelExecute is set, and the fetched page becomes the whole list.
						if (EventLogList.Count == 0)
						{
							if (!IsCancelExecute)
							{
								DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("GcEmptyLogFilter"));
							}
							originalEventList = new ObservableCollection<EventLogItem>(eList);
							reverseEventList(eList);
						}
						else
						{
							// A page that would push the total past the service's count replaces
							// the list instead of being appended. With a total of 25, 20 shown and
							// 10 fetched, 30 is over 25, so the page replaces the list. With 10
							// shown, 20 is within 25, so it is appended.
							if (eList.Count + EventLogList.Count > TellService.GetAllItemEventLogs())
							{
								originalEventList = new ObservableCollection<EventLogItem>(eList);
								reverseEventList(eList);
							}
							else
							{
								// Appending changes the bound collection in place, so it runs on
								// the main thread. With service pages [A, B] and then [C, D], the
								// restored list [B, A] grows to [B, A, D, C]. That becomes
								// originalEventList, and EventLogList is shown as [C, D, A, B].
								InvokeOnMainThread(() =>
								{
									foreach (var e in eList)
									{
										EventLogList.Add(e);
									}
									originalEventList = new ObservableCollection<EventLogItem>(EventLogList);
									reverseEventList(originalEventList);
									RaisePropertyChanged(() => EventLogList);
								}, forceInvocation: true);
							}
						}
					}
					else
					{
						originalEventList = new ObservableCollection<EventLogItem>(eList);
						reverseEventList(eList);
					}

					// A result of -1 hides the next-page button, and through IsMoreTenItem also
					// zeroes NumberOfDownloaded. Otherwise the button shows only when the list has
					// entries. The offset is then stored after IsMoreTenItem is set, so a hidden
					// button still keeps num as the offset.
					var num = TellService.NumberOfDownloaded();
					if (num == -1)
					{
						IsMoreTenItem = false;
					}
					else
					{
						if (EventLogList.Count < 1)
						{
							IsMoreTenItem = false;
						}
						else
						{
							IsMoreTenItem = true;
						}
						NumberOfDownloaded = num;
					}

					RaisePropertyChanged(() => EventLogList);
				}
			}
			else
			{
				// No permission: the progress bar is hidden here. Unless cancelled, the service's
				// problem text is shown and cleared, or the permission text is shown and an
				// InvalidRuleMessage asks for the screen to close with the selected gate.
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

		public override MvxCommand ConnectCommand
		{
			get
			{
				return new MvxCommand(ConnectExecute);
			}
		}

		/// <summary>
		/// Loads without filters: null dates, empty type and name, and all flags false, at the
		/// current NumberOfDownloaded, which is not reset here. The result goes straight into
		/// EventLogList while originalEventList stays null, so a later NextTen pages from this list
		/// as it is.
		/// </summary>
		private void ConnectExecute()
		{
			originalEventList = null;
			EventLogList = null;

			InvokeOnMainThread(() =>
			{
				DialogService.ShowProgressBar(SharedTextSource.GetText("ConnectProgress"));
				Task.Factory.StartNew(() =>
				{
					if (NetworkService.CheckInternet() != NetworkEnum.None)
					{
						if (SelectedItem != null)
						{
							SelectedItem = TellService.GetPermission(SelectedItem);

							if (SelectedItem.IsMeniVisible)
							{
								// A failed login shows the gate's own status text, except when
								// that text equals the StCdList0a text; the progress bar is hidden
								// either way.
								if (!SelectedItem.IsSuccessfulLoginToGC)
								{
									if (SharedTextSourceSingleton.Instance.SharedTextSource.GetText("StCdList0a") != SelectedItem.StatusInfoGCConnection)
									{
										DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SelectedItem.StatusInfoGCConnection);
									}
									DialogService.HideProgressBar();
								}
								else
								{
									EventLogList = new ObservableCollection<EventLogItem>(TellService
							.GetEventLog(NumberOfDownloaded, SelectedItem, null, null, string.Empty, string.Empty,
							false, false, false));
									IsEnableControls = true;
									DialogService.HideProgressBar();
									// The empty-log info is suppressed when IsCancelExecute is
									// set, but the progress bar is hidden again in both cases.
									if (EventLogList != null && EventLogList.Count == 0)
									{
										if (!IsCancelExecute)
										{
											DialogService.ShowDialogBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("GcEmptyLog"));
										}
										DialogService.HideProgressBar();
									}
								}
							}
							else
							{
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
						else
						{
							DialogService.HideProgressBar();
						}
					}
					else
					{
						// The no-network dialog is marshalled to the main thread here, whereas
						// Filter and NextTen show it directly from their task.
						InvokeOnMainThread(() =>
						{
							DialogService.HideProgressBar();
							DialogService.ShowDialogBox(SharedTextSource.GetText("Internet"), SharedTextSource.GetText("InternetText"));
						}, forceInvocation: true);
					}
				});
			}, forceInvocation: true);
		}

		/// <summary>
		/// Gets the selected item command.
		/// </summary>
		/// <value>The selected item command.</value>
		public MvxCommand<NewButtonItem> SelectedItemCommand
		{
			get
			{
				return new MvxCommand<NewButtonItem>(SelectedItemExecute);
			}
		}

		/// <summary>
		/// Choosing a gate drops the loaded entries so the next load starts without them; the
		/// paging counters are not changed.
		/// </summary>
		private void SelectedItemExecute(NewButtonItem item)
		{
			SelectedItem = item;
			originalEventList = null;
			EventLogList = null;
		}

		/// <summary>
		/// Gets the selected log type item command.
		/// </summary>
		/// <value>The selected log type item command.</value>
		public MvxCommand<int> SelectedLogTypeItemCommand
		{
			get
			{
				return new MvxCommand<int>(SelectedLogTypeItemExecute);
			}
		}

		/// <summary>
		/// An index at or beyond LogTypeList.Count is ignored; the list must first be built by
		/// UploadLogTypes.
		/// </summary>
		private void SelectedLogTypeItemExecute(int logTypeId)
		{
			if (LogTypeList.Count > logTypeId)
			{
				var selLogType = LogTypeList[logTypeId];
				SelectedLogTypeItem = selLogType;
			}
		}

		public MvxCommand<LogType> SelectedLogTypeItemIosCommand
		{
			get
			{
				return new MvxCommand<LogType>(SelectedLogTypeItemIosExecute);
			}
		}

		private void SelectedLogTypeItemIosExecute(LogType logType)
		{
			SelectedLogTypeItem = logType;
		}

		public MvxCommand<EventTypeEnum> SelectedEventTypeItemCommand
		{
			get
			{
				return new MvxCommand<EventTypeEnum>(SelectedEventTypeItemExecute);
			}
		}

		private void SelectedEventTypeItemExecute(EventTypeEnum item)
		{
			SelectedEventType = item;
		}

		public MvxCommand HideFilterPanelCommand
		{
			get
			{
				return new MvxCommand(HideFilterPanelExecute);
			}
		}

		/// <summary>
		/// Cached on first read, so this command and the types-filter command keep one instance,
		/// unlike the other command getters.
		/// </summary>
		private MvxCommand _isDateFilterCommand;
		public MvxCommand IsDateFilterCommand
		{
			get { return _isDateFilterCommand ?? (_isDateFilterCommand = new MvxCommand(IsDateFilterCommandExecute)); }
		}

		private void IsDateFilterCommandExecute()
		{
			IsVisibleDates = !IsVisibleDates;
		}

		private MvxCommand _isTypesFilterCommand;
		public MvxCommand IsTypesFilterCommand
		{
			get { return _isTypesFilterCommand ?? (_isTypesFilterCommand = new MvxCommand(IsTypesFilterCommandExecute)); }
		}

		private void IsTypesFilterCommandExecute()
		{
			IsVisibleTypes = !IsVisibleTypes;
		}

		/// <summary>
		/// Builds four log types in a fixed order: SMS, alarm, denied, call. Codes come from the
		/// enum names and display names from the selected gate's texts, and the braces are plain
		/// scopes. Nothing changes when no gate is selected. On iOS the first type is preselected,
		/// so a filter sends the SMS code unless the user picks another.
		/// </summary>
		public void UploadLogTypes()
		{
			if (SelectedItem != null)
			{
				var list = new ObservableCollection<LogType>();

				var itemlogType = new LogType();
				{
					itemlogType.Code = EventTypeEnum.LogSms.ToString();
					itemlogType.Name = SelectedItem.LtTypeSMS;
				}
				list.Add(itemlogType);
				itemlogType = new LogType();
				{
					itemlogType.Code = EventTypeEnum.LogAlarm.ToString();
					itemlogType.Name = SelectedItem.LtTypeAlarm;
				}
				list.Add(itemlogType);
				itemlogType = new LogType();
				{
					itemlogType.Code = EventTypeEnum.LogDenied.ToString();
					itemlogType.Name = SelectedItem.LtTypeGden;
				}
				list.Add(itemlogType);
				itemlogType = new LogType();
				{
					itemlogType.Code = EventTypeEnum.LogCall.ToString();
					itemlogType.Name = SelectedItem.LtTypeGcall;
				}
				list.Add(itemlogType);

				LogTypeList = list;

				if (CurrentPlatform == PlatformEnum.iOS)
				{
					if (LogTypeList != null && LogTypeList.Count() > 0)
					{
						SelectedLogTypeItem = LogTypeList.First();
					}
				}
			}
		}

		/// <summary>
		/// On iOS the log types are rebuilt only when HideFilterPanel goes from false to true, so
		/// they reflect the gate selected at that moment. The arrow image is Up for true and Down
		/// for false, and the button text is reset on every toggle.
		/// </summary>
		private void HideFilterPanelExecute()
		{
			if (CurrentPlatform == PlatformEnum.iOS && HideFilterPanel == false)
			{
				UploadLogTypes();
			}
			HideFilterPanel = !HideFilterPanel;
			FilterImagePath = HideFilterPanel ? "/Assets/Filter/Up.png" : "/Assets/Filter/Down.png";
			FilterButtonText = SharedTextSource.GetText("ConnectEventLog");
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Returns every EventTypeEnum value as a lazy sequence typed as object, so each
		/// enumeration reads the enum values again.
		/// </summary>
		public object EventTypeList
		{
			get
			{
				return Enum.GetValues(typeof(EventTypeEnum)).Cast<EventTypeEnum>().Select(e => e);
			}
		}

		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				RaisePropertyChanged(() => Name);
			}
		}
		private bool _hideFilterPanel;
		public bool HideFilterPanel
		{
			get { return _hideFilterPanel; }
			set
			{
				_hideFilterPanel = value;
				RaisePropertyChanged(() => HideFilterPanel);
			}
		}
		private int _selectedEventTypeIndex;
		public int SelectedEventTypeIndex
		{
			get { return _selectedEventTypeIndex; }
			set
			{
				_selectedEventTypeIndex = value;
				RaisePropertyChanged(() => SelectedEventTypeIndex);
			}
		}

		private EventTypeEnum _selectedEventType;
		public EventTypeEnum SelectedEventType
		{
			get { return _selectedEventType; }
			set
			{
				_selectedEventType = value;
				RaisePropertyChanged(() => SelectedEventType);
			}
		}
		private string _filterImagePath;
		public string FilterImagePath
		{
			get { return _filterImagePath; }
			set
			{
				_filterImagePath = value;
				RaisePropertyChanged(() => FilterImagePath);
			}
		}
		private int _selectedGateIndex;
		public int SelectedGateIndex
		{
			get { return _selectedGateIndex; }
			set
			{
				_selectedGateIndex = value;
				RaisePropertyChanged(() => SelectedGateIndex);
			}
		}
		private int _selectedLogTypeIndex;
		public int SelectedLogTypeIndex
		{
			get { return _selectedLogTypeIndex; }
			set
			{
				_selectedLogTypeIndex = value;
				RaisePropertyChanged(() => SelectedLogTypeIndex);
			}
		}

		private IMvxComposeEmailTask _email;
		protected IMvxComposeEmailTask Email
		{
			// Resolved from the IoC container on first use and reused afterwards.
			get { _email = _email ?? Mvx.IoCProvider.Resolve<IMvxComposeEmailTask>(); return _email; }
		}
		private string _startDate;
		public string StartDate
		{
			get
			{
				return _startDate;
			}
			set
			{
				_startDate = value;
				RaisePropertyChanged(() => StartDate);
			}
		}
		private string _endDate;
		public string EndDate
		{
			get
			{
				return _endDate;
			}
			set
			{
				_endDate = value;
				RaisePropertyChanged(() => EndDate);
			}
		}
		private string _filter;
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
		private string _send;
		public string Send
		{
			get
			{
				return _send;
			}
			set
			{
				_send = value;
				RaisePropertyChanged(() => Send);
			}
		}
		private string _connect;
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
		private string _eventTypeText;
		public string EventTypeText
		{
			get
			{
				return _eventTypeText;
			}
			set
			{
				_eventTypeText = value;
				RaisePropertyChanged(() => EventTypeText);
			}
		}

		private string _nameText;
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

		/// <summary>
		/// While the stored date still has year 1, any value is accepted without checks. Afterwards
		/// a value is kept only if its day is before ToDate, or on the same day with FromTime not
		/// after ToTime by hour and minute. Accepted values also set AndroidFromDate with
		/// FromTime's time, which refreshes the strings. On rejection the change is still raised so
		/// bindings re-read the unchanged value, and the error text is shown. For example, with the
		/// same day, ToTime 10:15 and FromTime 10:20, 20 exceeds 15, so the value is rejected.
		/// </summary>
		private DateTime _fromDate;
		public DateTime FromDate
		{
			get { return _fromDate; }
			set
			{
				if (FromDate.Year != 1)
				{
					if (value.Date < ToDate.Date)
					{
						_fromDate = value;
						AndroidFromDate = new DateTime(value.Year, value.Month, value.Day,
		FromTime.Hour, FromTime.Minute, FromTime.Second);
						RaisePropertyChanged(() => FromDate);
					}
					else if (value.Date == ToDate.Date)
					{
						if (FromTime.Hour < ToTime.Hour)
						{
							_fromDate = value;
							AndroidFromDate = new DateTime(value.Year, value.Month, value.Day,
		FromTime.Hour, FromTime.Minute, FromTime.Second);
							RaisePropertyChanged(() => FromDate);
						}
						else if (FromTime.Hour == ToTime.Hour)
						{
							if (FromTime.Minute <= ToTime.Minute)
							{
								_fromDate = value;
							AndroidFromDate = new DateTime(value.Year, value.Month, value.Day,
FromTime.Hour, FromTime.Minute, FromTime.Second);
								RaisePropertyChanged(() => FromDate);
							}
							else
							{
								RaisePropertyChanged(() => FromDate);
								DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
							}
						}
						else
						{
							RaisePropertyChanged(() => FromDate);
							DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
						}
					}
					else
					{
						RaisePropertyChanged(() => FromDate);
						DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
					}
				}
				else
				{
					_fromDate = value;
					RaisePropertyChanged(() => FromDate);
				}
			}
		}
		/// <summary>
		/// Mirrors FromDate: after the first assignment, a value is kept only when its day is after
		/// FromDate, or on the same day with ToTime at or after FromTime by hour and minute.
		/// Accepted values update AndroidToDate with ToTime's time.
		/// </summary>
		private DateTime _toDate;
		public DateTime ToDate
		{
			get { return _toDate; }

			set
			{
				if (ToDate.Year != 1)
				{
					if (value.Date > FromDate.Date)
					{
						_toDate = value;
						AndroidToDate = new DateTime(value.Year, value.Month, value.Day,
		ToTime.Hour, ToTime.Minute, ToTime.Second);
						RaisePropertyChanged(() => ToDate);
					}
					else if (value.Date == FromDate.Date)
					{
						if (ToTime.Hour > FromTime.Hour)
						{
							_toDate = value;
							AndroidToDate = new DateTime(value.Year, value.Month, value.Day,
		ToTime.Hour, ToTime.Minute, ToTime.Second);
							RaisePropertyChanged(() => ToDate);
						}
						else if (ToTime.Hour == FromTime.Hour)
						{
							if (ToTime.Minute >= FromTime.Minute)
							{
								_toDate = value;
							AndroidToDate = new DateTime(value.Year, value.Month, value.Day,
ToTime.Hour, ToTime.Minute, ToTime.Second);
								RaisePropertyChanged(() => ToDate);
							}
							else
							{
								RaisePropertyChanged(() => ToDate);
								DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
							}
						}
						else
						{
							RaisePropertyChanged(() => ToDate);
							DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
						}
					}
					else
					{
						RaisePropertyChanged(() => ToDate);
						DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
					}
				}
				else
				{
					_toDate = value;
					RaisePropertyChanged(() => ToDate);
				}
			}
		}
		/// <summary>
		/// Checks the new time rather than the stored one against ToTime when both dates fall on
		/// the same day; seconds are ignored in the comparison but copied into AndroidFromDate.
		/// With FromDate still at year 1, any value is stored.
		/// </summary>
		private DateTime _fromTime;
		public DateTime FromTime
		{
			get { return _fromTime; }
			set
			{
				if (FromDate.Year != 1)
				{
					if (FromDate.Date < ToDate.Date)
					{
						_fromTime = value;
						AndroidFromDate = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day,
		value.Hour, value.Minute, value.Second);
						RaisePropertyChanged(() => FromTime);
					}
					else if (FromDate.Date == ToDate.Date)
					{
						if (value.Hour < ToTime.Hour)
						{
							_fromTime = value;
							AndroidFromDate = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day,
		value.Hour, value.Minute, value.Second);
							RaisePropertyChanged(() => FromTime);
						}
						else if (value.Hour == ToTime.Hour)
						{
							if (value.Minute <= ToTime.Minute)
							{
								_fromTime = value;
								AndroidFromDate = new DateTime(FromDate.Year, FromDate.Month, FromDate.Day,
		value.Hour, value.Minute, value.Second);
								RaisePropertyChanged(() => FromTime);
							}
							else
							{
								RaisePropertyChanged(() => FromTime);
								DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
							}
						}
						else
						{
							RaisePropertyChanged(() => FromTime);
							DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
						}
					}
					else
					{
						RaisePropertyChanged(() => FromTime);
						DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorFromDateText"));
					}
				}
				else
				{
					_fromTime = value;
					RaisePropertyChanged(() => FromTime);
				}
			}
		}
		/// <summary>
		/// Mirrors FromTime: on the same day, the new time must be at or after FromTime by hour and
		/// minute, or the old value stays and the error text is shown.
		/// </summary>
		private DateTime _toTime;
		public DateTime ToTime
		{
			get { return _toTime; }
			set
			{
				if (ToDate.Year != 1)
				{
					if (ToDate.Date > FromDate.Date)
					{
						_toTime = value;
						AndroidToDate = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day,
		value.Hour, value.Minute, value.Second);
						RaisePropertyChanged(() => ToTime);
					}
					else if (ToDate.Date == FromDate.Date)
					{
						if (value.Hour > FromTime.Hour)
						{
							_toTime = value;
							AndroidToDate = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day,
		value.Hour, value.Minute, value.Second);
							RaisePropertyChanged(() => ToTime);
						}
						else if (value.Hour == FromTime.Hour)
						{
							if (value.Minute >= FromTime.Minute)
							{
								_toTime = value;
								AndroidToDate = new DateTime(ToDate.Year, ToDate.Month, ToDate.Day,
		value.Hour, value.Minute, value.Second);
								RaisePropertyChanged(() => ToTime);
							}
							else
							{
								RaisePropertyChanged(() => ToTime);
								DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
							}
						}
						else
						{
							RaisePropertyChanged(() => ToTime);
							DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
						}
					}
					else
					{
						RaisePropertyChanged(() => ToTime);
						DialogService.ShowSaveSuccessfullyBox(SharedTextSource.GetText("InformationHeader"), SharedTextSource.GetText("ErrorToDateText"));
					}
				}
				else
				{
					_toTime = value;
					RaisePropertyChanged(() => ToTime);
				}
			}
		}

		/// <summary>
		/// Assigned from the main thread and from the pool tasks of Filter, NextTen and Connect.
		/// </summary>
		private ObservableCollection<EventLogItem> _eventLogList;
		public ObservableCollection<EventLogItem> EventLogList
		{
			get { return _eventLogList; }
			// A non-empty list sets IsVisibleEvents to true. Null or empty leaves the flag as it
			// was, so after the first entries appear it stays true.
			set
			{
				_eventLogList = value;
				if (_eventLogList != null)
				{
					if (_eventLogList.Count > 0)
					{
						IsVisibleEvents = true;
					}
				}
				RaisePropertyChanged(() => EventLogList);
			}
		}
		private ObservableCollection<LogType> _logTypeList;
		public ObservableCollection<LogType> LogTypeList
		{
			get { return _logTypeList; }
			set
			{
				_logTypeList = value;
				RaisePropertyChanged(() => LogTypeList);
			}
		}
		private LogType _selectedLogTypeItem;
		public LogType SelectedLogTypeItem
		{
			get { return _selectedLogTypeItem; }
			set
			{
				_selectedLogTypeItem = value;
				RaisePropertyChanged(() => SelectedLogTypeItem);
			}
		}
		private ObservableCollection<NewButtonItem> _gcList;
		public ObservableCollection<NewButtonItem> GcList
		{
			get { return _gcList; }
			set
			{
				_gcList = value;
				RaisePropertyChanged(() => GcList);
			}
		}
		private NewButtonItem _selectedItem;
		/// <summary>
		/// Replaced by GetPermission's result inside the background loads, and read there for the
		/// gate's login and permission flags.
		/// </summary>
		public NewButtonItem SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				_selectedItem = value;
				RaisePropertyChanged(() => SelectedItem);
			}
		}
		private bool _isEnableControls;
		public bool IsEnableControls
		{
			get { return _isEnableControls; }
			set
			{
				_isEnableControls = value;
				RaisePropertyChanged(() => IsEnableControls);
			}
		}
		private string _filterButtonText;
		public string FilterButtonText
		{
			get { return _filterButtonText; }
			set
			{
				_filterButtonText = value;
				RaisePropertyChanged(() => FilterButtonText);
			}
		}

		private bool _isVisibleDates;
		public bool IsVisibleDates
		{
			get
			{
				return _isVisibleDates;
			}
			set
			{
				_isVisibleDates = value;
				RaisePropertyChanged(() => IsVisibleDates);
			}
		}
		private bool _isVisibleTypes;
		public bool IsVisibleTypes
		{
			get
			{
				return _isVisibleTypes;
			}
			set
			{
				_isVisibleTypes = value;
				RaisePropertyChanged(() => IsVisibleTypes);
			}
		}

		private string _filterDate;
		public string FilterDate
		{
			get
			{
				return _filterDate;
			}
			set
			{
				_filterDate = value;
				RaisePropertyChanged(() => FilterDate);
			}
		}

		private string _filterType;
		public string FilterType
		{
			get
			{
				return _filterType;
			}
			set
			{
				_filterType = value;
				RaisePropertyChanged(() => FilterType);
			}
		}

		/// <summary>
		/// Setting false also zeroes NumberOfDownloaded, so the order of assignments to these two
		/// properties decides which offset the next page request uses.
		/// </summary>
		private bool _isMoreTenItem;
		public bool IsMoreTenItem
		{
			get
			{
				return _isMoreTenItem;
			}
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
		private int _numberOfDownloaded;
		/// <summary>
		/// Offset passed to TellService.GetEventLog; zero marks a first-page load in GetEventLogs'
		/// reset check.
		/// </summary>
		public int NumberOfDownloaded
		{
			get
			{
				return _numberOfDownloaded;
			}
			set
			{
				_numberOfDownloaded = value;
				RaisePropertyChanged(() => NumberOfDownloaded);
			}
		}
		private string _nextTenButtonText;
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
		private DateTime _androidFromDate;
		/// <summary>
		/// Every assignment reformats both display strings through setDates, including the
		/// assignments made by the four range setters.
		/// </summary>
		public DateTime AndroidFromDate
		{
			get
			{
				return _androidFromDate;
			}
			set
			{
				_androidFromDate = value;
				RaisePropertyChanged(() => AndroidFromDate);
				setDates();
			}
		}
		private DateTime _androidToDate;
		public DateTime AndroidToDate
		{
			get
			{
				return _androidToDate;
			}
			set
			{
				_androidToDate = value;
				RaisePropertyChanged(() => AndroidToDate);
				setDates();
			}
		}

		private string _fromDateStr;
		public string FromDateStr
		{
			get
			{
				return _fromDateStr;
			}
			set
			{
				_fromDateStr = value;
				RaisePropertyChanged(() => FromDateStr);
			}
		}
		private string _toDateStr;
		public string ToDateStr
		{
			get
			{
				return _toDateStr;
			}
			set
			{
				_toDateStr = value;
				RaisePropertyChanged(() => ToDateStr);
			}
		}

		private bool _isVisibleEvents;
		public bool IsVisibleEvents
		{
			get
			{
				return _isVisibleEvents;
			}
			set
			{
				_isVisibleEvents = value;
				RaisePropertyChanged(() => IsVisibleEvents);
			}
		}

		#endregion
	}
}
