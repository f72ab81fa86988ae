/*
 * View model for a two-sided navigation menu: a left list of screens and a right list of actions,
 * plus localized headings. The constructor loads language resources and the theme from saved
 * settings, subscribes to three messenger messages, then builds the menus, text and design. A
 * refresh message rebuilds the text and both lists, a language message reloads resources first,
 * and a theme message reapplies the design. Picking a left item publishes selection and close
 * messages and saves its index, which the next rebuild uses to restore the selection.
 */
using GateControl.InitParams;
using GateControl.Models;
using GateControl.Utils;
using GateControl.ViewModels.Bases;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using System.Linq.Expressions;

using Enums = GateControl.Enums;
using Messages = GateControl.Messages;
using Services = GateControl.Services;

namespace GateControl.ViewModels
{
	public class MenuViewModel : MainViewModel<InitParameters>
	{
		#region Variables

		/// <summary>
		/// MvvmCross's messenger holds subscriptions weakly by default, so these tokens have to
		/// live as long as the view model or the handlers stop firing.
		/// </summary>
		private MvxSubscriptionToken _token = null!;
		private MvxSubscriptionToken _tokenLang = null!;
		private MvxSubscriptionToken _tokenDesign = null!;
		private string _menuText = null!;
		private string _settingsText = null!;
		private Enums.ThemesEnum _themes;
		private TrulyObservableCollection<MenuItem>? _menuItems;
		private TrulyObservableCollection<RightMenuItem>? _rightMenuItems;
		/// <summary>
		/// After InitializeMenu this always refers to an element of the current MenuItems, picked
		/// by the saved index.
		/// </summary>
		private MenuItem _lastSelectedItem = null!;

		#endregion

		#region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuViewModel"/> class.
        /// </summary>
        /// <param name="param">The view model parameters.</param>
        public MenuViewModel(Services.IViewModelParams param) : base(param)
		{
			// This runs before InitializeMenu and InitializeText, which read every title through
			// the text sources.
			param.Builder.LoadResources(Services.Settings.SavedLanguage.ToString());
			Theme(Services.Settings.SavedTheme);

			_token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<Messages.RefreshLeftMenuMessage>(message =>
			{
				// IsShowStatus decides whether the eighth, Status, entry is added to the left
				// menu.
				Refresh(message.IsShowStatus);
			});

			_tokenLang = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<Messages.SelectLanguageMessage>(message =>
			{
				// The rebuild passes false, so a language switch drops the Status entry until a
				// refresh message asks for it again.
				param.Builder.LoadResources(Services.Settings.SavedLanguage.ToString());
				Refresh(false);
			});

			_tokenDesign = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<Messages.ChangeThemeMessage>(message =>
			{
				RefreshDesign();
			});

			// The Status entry is never shown at startup.
			InitializeMenu(false);
			InitializeText();
			InitializeDesign();
		}

		#endregion

		#region Methods

		private void RefreshDesign()
		{
			Theme(Services.Settings.SavedTheme);
			InitializeDesign();
		}

		/// <summary>
		/// Both collections are replaced with new instances, not edited in place, so bindings see
		/// one property change per list.
		/// </summary>
		private void Refresh(bool isShowStatus)
		{
			InitializeText();
			InitializeMenu(isShowStatus);
		}

		private void InitializeText()
		{
			MenuText = SharedTextSource.GetText("Menu");
			SettingsText = SharedTextSource.GetText("Settings");
		}

		private void InitializeMenu(bool isShowStatus)
		{
			// Every entry points at DashboardViewModel and differs only by MenuIndex. MenuIndex
			// must equal the entry's position, because the click handler saves it and the end of
			// this method uses it as a list index.
			MenuItems = new TrulyObservableCollection<MenuItem>
			{
				new()
				{
					Title = TextSource.GetText("MenuMainScreenTitle"),
					ViewModelType = typeof(DashboardViewModel),
					MenuTitle = false,
					MenuIndex = 0
				},
				new()
				{
					Title = TextSource.GetText("MenuEventLogTitle"),
					ViewModelType = typeof(DashboardViewModel),
					MenuTitle = false,
					MenuIndex = 1
				},
				new()
				{
					Title = TextSource.GetText("MenuSettingsTitle"),
					ViewModelType = typeof(DashboardViewModel),
					MenuTitle = false,
					MenuIndex = 2
				},
				new()
				{
					Title = TextSource.GetText("MenuTimerControlTitle"),
					ViewModelType = typeof(DashboardViewModel),
					MenuTitle = false,
					MenuIndex = 3
				},
				new()
				{
					Title = TextSource.GetText("MenuEntrySchemesTitle"),
					ViewModelType = typeof(DashboardViewModel),
					MenuTitle = false,
					MenuIndex = 4
				},
				new()
				{
					Title = TextSource.GetText("MenuUsersTitle"),
					ViewModelType = typeof(DashboardViewModel),
					MenuTitle = false,
					MenuIndex = 5
				},
				new()
				{
					Title = TextSource.GetText("MenuHolidaysTitle"),
					ViewModelType = typeof(DashboardViewModel),
					MenuTitle = false,
					MenuIndex = 6
				},
			};

			if (isShowStatus)
			{
				// Index 7 exists only while the Status entry is shown.
				MenuItems.Add(new()
				{
					Title = TextSource.GetText("MenuStatusTitle"),
					ViewModelType = typeof(DashboardViewModel),
					MenuTitle = false,
					MenuIndex = 7
				});
			}

			// ImageIndex is not in list order (Contact is 2 but listed last).
			// RightListItemClickExecute switches on ImageIndex, so changing a value changes which
			// action runs.
			RightMenuItems = new TrulyObservableCollection<RightMenuItem>
			{
				new()
				{
					Title = TextSource.GetText("RightMenuNewButtonTitle"),
					ImageIndex = 0,
					ViewModelType = typeof(DashboardViewModel),
					Command = NewButtonCommand
				},
				new()
				{
					Title = TextSource.GetText("RightMenuModuleSettingsTitle"),
					ImageIndex = 1,
					ViewModelType = typeof(DashboardViewModel),
					Command = ModuleSettingsCommand
				},
				new()
				{
					Title = TextSource.GetText("MenuDeviceRegistrationTitle"),
					ImageIndex = 3,
					ViewModelType = typeof(DashboardViewModel),
					Command = DeviceRegistrationCommand
				},
				new()
				{
					Title = TextSource.GetText("StreamTestButton"),
					ImageIndex = 4,
					ViewModelType = typeof(DashboardViewModel),
					Command = CheckVideoTestCommand
				},
				new()
				{
					Title = TextSource.GetText("RightMenuContactTitle"),
					ImageIndex = 2,
					ViewModelType = typeof(DashboardViewModel),
					Command = ContactCommand
				},
			};

			// Example: with Status (7) saved, a language change rebuilds seven items; 7 > 6, so
			// the saved index resets to 0 and the main screen is selected. Negative values are not
			// checked.
			if (Services.Settings.LastSelectedMenu > MenuItems.Count - 1)
			{
				Services.Settings.LastSelectedMenu = 0;
			}

			LastSelectedItem = MenuItems[Services.Settings.LastSelectedMenu];
		}

		#endregion

		#region Properties

		/// <summary>
		/// Each read builds a new command object; the same holds for the other command properties.
		/// </summary>
		public MvxCommand<MenuItem> ListItemClick
		{
			get
			{
				return new MvxCommand<MenuItem>(ListItemClickExecute);
			}
		}

		private void ListItemClickExecute(MenuItem item)
		{
			// The selection is published before the close message, and the index is then saved so
			// later rebuilds restore it.
			MessengerService.Publish(new Messages.MenuItemSelectedMessage(this, item.ViewModelType, item.MenuIndex));
			MessengerService.Publish(new Messages.MenuMessage(this, Enums.NavigationEnum.Close, Enums.DirectionEnum.Left));
			LastSelectedItem = item;
			Services.Settings.LastSelectedMenu = item.MenuIndex;
		}

		public MvxCommand ContactCommand
		{
			get
			{
				return new MvxCommand(ContactExecute);
			}
		}

		/// <summary>
		/// Listeners get ListEmptyMessage before navigation starts, as in the other right-menu
		/// commands except the video test.
		/// </summary>
		private void ContactExecute()
		{
			MessengerService.Publish(new Messages.ListEmptyMessage(this));
			Services.NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.CONTACT, null);
		}

		public MvxCommand DeviceRegistrationCommand
		{
			get
			{
				return new MvxCommand(DeviceRegistrationExecute);
			}
		}

		private void DeviceRegistrationExecute()
		{
			MessengerService.Publish(new Messages.ListEmptyMessage(this));
			Services.NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.DR, null);
		}

		public MvxCommand CheckVideoTestCommand
		{
			get
			{
				return new MvxCommand(CheckVideoTestExecute);
			}
		}

		/// <summary>
		/// Unlike the other commands, no ListEmptyMessage is published here.
		/// </summary>
		private void CheckVideoTestExecute()
		{
			Services.NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.CV, null);
		}

		public MvxCommand NewButtonCommand
		{
			get
			{
				return new MvxCommand(NewButtonExecute);
			}
		}

		private void NewButtonExecute()
		{
			// The flag is stored before navigating, so the target screen can read it when it
			// opens.
			Services.Settings.SaveIsClickNewRegistrationBtn = true;
			MessengerService.Publish(new Messages.ListEmptyMessage(this));
			Services.NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.GR, null);
		}

		public MvxCommand ModuleSettingsCommand
		{
			get
			{
				return new MvxCommand(ModuleSettingsExecute);
			}
		}

		private void ModuleSettingsExecute()
		{
			MessengerService.Publish(new Messages.ListEmptyMessage(this));
			Services.NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.MS, null);
		}

		public MvxCommand<RightMenuItem> RightListItemClick
		{
			get
			{
				return new MvxCommand<RightMenuItem>(RightListItemClickExecute);
			}
		}

		/// <summary>
		/// Any ImageIndex outside 0 to 4 does nothing. Case 0 reuses NewButtonExecute and so sets
		/// the flag and publishes ListEmptyMessage. Cases 1 to 3 navigate straight away without
		/// that message, unlike their Command counterparts.
		/// </summary>
		private void RightListItemClickExecute(RightMenuItem item)
		{
			switch (item.ImageIndex)
			{
				case 0:
					{
						NewButtonExecute();
						break;
					}
				case 1:
					{
						Services.NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.MS, null);
						break;
					}
				case 2:
					{
						Services.NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.CONTACT, null);
						break;
					}
				case 3:
					{
						Services.NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.DR, null);
						break;
					}
				case 4:
					{
						Services.NavigationService.getInstance().ShowViewModel(Enums.ViewModelTypeEnum.CV, null);
						break;
					}
			}
		}

		public string MenuText
		{
			get
			{
				return _menuText;
			}
			set
			{
				_menuText = value;
				// The expression form gives the property name for change notification without a
				// string literal.
				RaisePropertyChanged(() => MenuText);
			}
		}

		public string SettingsText
		{
			get
			{
				return _settingsText;
			}
			set
			{
				_settingsText = value;
				RaisePropertyChanged(() => SettingsText);
			}
		}

		/// <summary>
		/// This is assigned by InitializeMenu and by left-item clicks, and each change is raised so
		/// the view can highlight the entry.
		/// </summary>
		public MenuItem LastSelectedItem
		{
			get
			{
				return _lastSelectedItem;
			}
			set
			{
				_lastSelectedItem = value;
				RaisePropertyChanged(() => LastSelectedItem);
			}
		}

		public Enums.ThemesEnum Themes
		{
			get
			{
				return _themes;
			}
			set
			{
				_themes = value;
				RaisePropertyChanged(() => Themes);
			}
		}

		/// <summary>
		/// This stays null only until the constructor's first InitializeMenu call. After that, each
		/// rebuild swaps in a whole new collection.
		/// </summary>
		public TrulyObservableCollection<MenuItem>? MenuItems
		{
			get
			{
				return _menuItems;
			}
			set
			{
				_menuItems = value;
				RaisePropertyChanged(() => MenuItems);
			}
		}

		public TrulyObservableCollection<RightMenuItem>? RightMenuItems
		{
			get
			{
				return _rightMenuItems;
			}
			set
			{
				_rightMenuItems = value;
				RaisePropertyChanged(() => RightMenuItems);
			}
		}

		#endregion
	}
}
