/*
 * Lets the user edit stored app settings: language, theme, tile background, RTSP player, password
 * protection, button order and background picture. The constructor copies each saved value from
 * Services.Settings into bindable properties and turns the language, theme and tile enums into
 * list indexes. Most commands only change these properties. SaveExecute then compares each one
 * with its saved value, writes the changed ones back, publishes messenger messages so other
 * screens refresh, and closes the view. DeletePassword, and sometimes the password toggle, clear
 * the saved password at once instead. Up and Down reorder SortList around the item that
 * SelectedSortItemCommand chose, so that command must run first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GateControl.Enums;
using GateControl.InitParams;
using GateControl.Messages;
using GateControl.Models;
using GateControl.Services;
using GateControl.ViewModels.Bases;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross;

namespace GateControl.ViewModels
{
	public class ModuleSettingsViewModel : MainViewModel<InitParameters>
	{
		/// <summary>
		/// Position of ButtonItem in SortList. SelectedSortItemExecute sets it, and UpExecute and
		/// DownExecute shift it by one after each move.
		/// </summary>
		private int _itemIndex;

		/// <summary>
		/// Only SelectedSortItemExecute reads these two flags, and it resets both on every call.
		/// </summary>
		private bool _isLastItem;
		private bool _isFirstItem;

		/// <summary>
		/// Holds the SaveBackgroundMessage subscription. MvvmCross messenger subscriptions are weak
		/// by default, so keeping the token in a field keeps the handler alive as long as this view
		/// model.
		/// </summary>
		private MvxSubscriptionToken _token;

		public ModuleSettingsViewModel(IViewModelParams param) : base(param)
		{
			// Loads the text resources for the saved language before any text is looked up.
			param.Builder.LoadResources(Services.Settings.SavedLanguage.ToString());

			Theme(Services.Settings.SavedTheme);

			// Each index is the enum's position in LanguagesList. A saved language outside these
			// five throws, so the view model cannot be built.
			switch (Services.Settings.SavedLanguage)
			{
				case LanguagesEnum.Hungarian:
					SelectedIndex = 0;
					break;
				case LanguagesEnum.English:
					SelectedIndex = 1;
					break;
				case LanguagesEnum.German:
					SelectedIndex = 2;
					break;
				case LanguagesEnum.Sweden:
					SelectedIndex = 3;
					break;
				case LanguagesEnum.Czech:
					SelectedIndex = 4;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// Indexes follow ThemeList order. As with languages, any other saved theme throws.
			switch (Services.Settings.SavedTheme)
			{
				case ThemesEnum.Green:
					SelectedThemeIndex = 0;
					break;
				case ThemesEnum.Purple:
					SelectedThemeIndex = 1;
					break;
				case ThemesEnum.Orange:
					SelectedThemeIndex = 2;
					break;
				case ThemesEnum.Red:
					SelectedThemeIndex = 3;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// Unlike the two switches above there is no default here, so an unlisted tile colour
			// leaves SelectedBackgroundIndex at 0.
			switch (Services.Settings.SavedTileBackground)
            {
                case TileBackgroundColorEnum.Blue:
                    SelectedBackgroundIndex = 0;
                    break;
                case TileBackgroundColorEnum.Black:
                    SelectedBackgroundIndex = 1;
                    break;
                case TileBackgroundColorEnum.Dark:
                    SelectedBackgroundIndex = 2;
                    break;
                case TileBackgroundColorEnum.Green:
                    SelectedBackgroundIndex = 3;
                    break;
                case TileBackgroundColorEnum.Yellow:
                    SelectedBackgroundIndex = 4;
                    break;
                case TileBackgroundColorEnum.Purple:
                    SelectedBackgroundIndex = 5;
                    break;
                case TileBackgroundColorEnum.Red:
                    SelectedBackgroundIndex = 6;
                    break;
                case TileBackgroundColorEnum.Turquoise:
                    SelectedBackgroundIndex = 7;
                    break;
            }

			// The selections start equal to the saved values, so SaveExecute sees no change for
			// any setting the user leaves alone.
			SelectTheme = Services.Settings.SavedTheme;

			SelectLanguages = Services.Settings.SavedLanguage;

            SelectBackgroundTheme = Services.Settings.SavedTileBackground;

			SelectRtspPlayer = Services.Settings.RtspPlayer;

			// Reordering needs at least two buttons. With fewer, SortList stays null and
			// SaveExecute skips the button list entirely.
			if (Services.Settings.SavedNewButtonList.Count >= 2)
			{
				// The collection copies the saved items into its own list, so moves change only
				// SortList until Save writes it back.
				SortList = new ObservableCollection<NewButtonItem>(Services.Settings.SavedNewButtonList);

				IsEnableSorting = true;
			}
			else
			{
				IsEnableSorting = false;
			}

            // The password boxes are pre-filled only when protection is saved as on; otherwise
            // they stay null.
            if (Services.Settings.SavedPasswordToggle)
            {
                IsToggleChecked = true;
                Password = Services.Settings.SavedPassword;
                PasswordAgain = Services.Settings.SavedPassword;
            }

            // Both arrows stay disabled until an item is chosen, because _itemIndex means nothing
            // before that.
            IsDownEnable = false;
			IsUpEnable = false;

			ImgPath = Services.Settings.SavedBackgroundPictures;

			// The handler ignores the message contents and rereads the saved picture path from
			// settings.
			_token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SaveBackgroundMessage>((SaveBackgroundMessage message) =>
		   {
			   ImgPath = Services.Settings.SavedBackgroundPictures;
		   });
		}

		/// <summary>
		/// A new command is created on every read. Unlike the other edits, this one writes to
		/// settings at once, without waiting for Save.
		/// </summary>
		public MvxCommand DeletePassword => new MvxCommand(DeletePasswordExecute);

		private void DeletePasswordExecute()
		{
			Services.Settings.SavedPassword = string.Empty;
		}

		public MvxCommand UpCommand => new MvxCommand(UpExecute);

		public MvxCommand DownCommand => new MvxCommand(DownExecute);

		public MvxCommand BrowseCommand => new MvxCommand(BrowseExecute);

		private void BrowseExecute()
		{
			var parameters = new InitParameters { InvitationText = SharedTextSource.GetText("ChooseBackground") };

			NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.BG, parameters);
		}

		/// <summary>
		/// Assumes _itemIndex is at least 1 and that ButtonItem is the element at _itemIndex.
		/// Example: with [A,B,C] and B selected at 1, removal gives [A,C] and the insert at 0 gives
		/// [B,A,C]. The index becomes 0, so Up turns off and Down turns on.
		/// </summary>
		private void UpExecute()
		{
			SortList.RemoveAt(_itemIndex);

			SortList.Insert(_itemIndex - 1, ButtonItem);

			_itemIndex--;

			if (_itemIndex == 0)
			{
				IsUpEnable = false;
				IsDownEnable = true;
			}

			if (_itemIndex > 0 && _itemIndex < SortList.Count - 1)
			{
				IsUpEnable = true;
				IsDownEnable = true;
			}
		}

		/// <summary>
		/// Mirror of UpExecute. With [A,B,C] and B at 1, removal gives [A,C] and the insert at 2
		/// gives [A,C,B]. The index 2 equals Count-1, so Down turns off.
		/// </summary>
		private void DownExecute()
		{
			SortList.RemoveAt(_itemIndex);

			SortList.Insert(_itemIndex + 1, ButtonItem);

			_itemIndex++;

			if (_itemIndex == SortList.Count - 1)
			{
				IsUpEnable = true;
				IsDownEnable = false;
			}

			if (_itemIndex > 0 && _itemIndex < SortList.Count - 1)
			{
				IsUpEnable = true;
				IsDownEnable = true;
			}
		}

		public MvxCommand<NewButtonItem> SelectedSortItemCommand => new MvxCommand<NewButtonItem>(SelectedSortItemExecute);

		/// <summary>
		/// IndexOf finds the item by equality. The order of the checks matters: in a one-item list
		/// the item is both first and last, and the last check wins, leaving Up on and Down off.
		/// </summary>
		private void SelectedSortItemExecute(NewButtonItem item)
		{
			_isFirstItem = false; _isLastItem = false;

			ButtonItem = item;

			_itemIndex = SortList.IndexOf(item);

			if (_itemIndex == SortList.Count - 1)
			{
				_isLastItem = true;
			}

			if (_itemIndex == 0)
			{
				_isFirstItem = true;
			}

			if (_isFirstItem)
			{
				IsDownEnable = true;
				IsUpEnable = false;
			}

			if (_isLastItem)
			{
				IsDownEnable = false;
				IsUpEnable = true;
			}

			if (!_isFirstItem && !_isLastItem)
			{
				IsDownEnable = true;
				IsUpEnable = true;
			}
		}

		public MvxCommand SaveCommand => new MvxCommand(SaveExecute);

		/// <summary>
		/// A failed password check returns before any later setting is stored, and the view stays
		/// open.
		/// </summary>
		private void SaveExecute()
		{
            // On platforms other than WP8, switching protection off clears the typed fields and
            // the saved password, so an old password cannot linger.
            if(CurrentPlatform != PlatformEnum.WP8)
            { 
                if (!_isToggleChecked)
                {
                    if (!string.IsNullOrEmpty(_password) || !string.IsNullOrEmpty(_passwordAgain) || !string.IsNullOrEmpty(Services.Settings.SavedPassword))
                    {
                        Password = PasswordAgain = Services.Settings.SavedPassword = string.Empty;
                    }
                }
            }

            // WP8 decides by the saved toggle. Every other platform decides by the toggle the user
            // sees, which may not be saved yet.
            if (CurrentPlatform != PlatformEnum.WP8 ? _isToggleChecked : Services.Settings.SavedPasswordToggle)
            {
                // Both boxes must be non-empty and equal. Otherwise the matching dialog is shown
                // and the save stops.
                if(!string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(PasswordAgain))
                { 
                    if(Password == PasswordAgain)
                    { 
                        Services.Settings.SavedPassword = Password;
                    }
                    else
                    { 
                    
                        DialogService.ShowDialogBox(TextSource.GetText("PasswordTitle"), TextSource.GetText("SamePasswordText"));
                        return;
                    }
                }
                else
                { 
                    DialogService.ShowDialogBox(TextSource.GetText("PasswordTitle"), TextSource.GetText("PasswordText"));
                    return;
                }
            }

            // The toggle is stored only after the password checks above pass. On WP8 it is never
            // written here.
            if (CurrentPlatform != PlatformEnum.WP8)
            {
                Services.Settings.SavedPasswordToggle = _isToggleChecked;
            }

		    // A language change publishes messages so listening screens reload their text, close
		    // menus and drop selections. SavedSelectedLang keeps the enum name as a string.
		    if (SelectLanguages != Services.Settings.SavedLanguage)
			{
				Services.Settings.SavedLanguage = SelectLanguages;

				MessengerService.Publish(new SelectLanguageMessage(this));
				
				MessengerService.Publish(new RefreshMessage(this, this));

				MessengerService.Publish(new RefreshMainScreenListMessage(this, false, ""));

				MessengerService.Publish(new InvalidRuleMessage(this, NavigationEnum.Close));

				Services.Settings.SavedSelectedLang = SelectLanguages.ToString();

				MessengerService.Publish(new MenuVisibleMessage(this, false));

                MessengerService.Publish(new UnselectMessage(this, false));
			}

			// ChangeThemeMessage goes out straight away. The follow-up refresh messages are queued
			// onto the main thread through InvokeOnMainThread.
			if (SelectTheme != Services.Settings.SavedTheme)
			{
			    Services.Settings.SavedTheme = SelectTheme;

                MessengerService.Publish(new ChangeThemeMessage(this, Services.Settings.SavedTheme));

                InvokeOnMainThread(() =>
				{ 
                    MessengerService.Publish(new RefreshMainScreenListMessage(this, false, ""));

                    MessengerService.Publish(new UnselectMessage(this, true));

					MessengerService.Publish(new MenuVisibleMessage(this, false));

					MessengerService.Publish(new InvalidRuleMessage(this, NavigationEnum.Close));
				});
			}

            // A tile colour change only needs the main screen list redrawn.
            if(SelectBackgroundTheme != Services.Settings.SavedTileBackground)
            {
                Services.Settings.SavedTileBackground = SelectBackgroundTheme;

                MessengerService.Publish(new RefreshMainScreenListMessage(this, false, ""));
            }

			// The RTSP player choice is stored without publishing any message.
			if(SelectRtspPlayer != Services.Settings.RtspPlayer)
            { 
                Services.Settings.RtspPlayer = SelectRtspPlayer;
            }

			// SortList is non-null only when the constructor found two or more buttons. In that
			// case the order is saved on every Save, changed or not. ToList builds a new list
			// holding the same item objects.
			if (SortList != null)
			{
				Services.Settings.SavedNewButtonList = SortList.Select((x) => x).ToList();

				MessengerService.Publish(new RefreshMainScreenListMessage(this, false, ""));

				MessengerService.Publish(new UnselectMessage(this, false));

				MessengerService.Publish(new MenuVisibleMessage(this, false));

				MessengerService.Publish(new InvalidRuleMessage(this, NavigationEnum.Close));
			}

			// The fourth '/'-separated segment of ImgPath must be a BackgroundEnum name. For
			// "/x/y/Seven/z", Split gives ["", "x", "y", "Seven", "z"], so index 3 is "Seven".
			// Enum.Parse matches case-sensitively and throws ArgumentException for an unknown
			// name. A path with fewer than four segments throws IndexOutOfRangeException.
			if (!string.IsNullOrEmpty(ImgPath))
			{
				var tempArray = ImgPath.Split('/');

				// Each case stores the parsed value itself. A parsed value not listed here leaves
				// SavedBackgroundTheme unchanged.
				switch ((BackgroundEnum)Enum.Parse(typeof(BackgroundEnum), tempArray[3]))
				{
					case BackgroundEnum.One:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.One;
				    break;

					case BackgroundEnum.Two:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Two;
				    break;

					case BackgroundEnum.Three:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Three;
				    break;

					case BackgroundEnum.Four:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Four;
				    break;

					case BackgroundEnum.Five:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Five;
				    break;

					case BackgroundEnum.Six:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Six;
				    break;

					case BackgroundEnum.Seven:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Seven;
				    break;

					case BackgroundEnum.Eight:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Eight;
				    break;

					case BackgroundEnum.Nine:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Nine;
				    break;

					case BackgroundEnum.Ten:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Ten;
				    break;

					case BackgroundEnum.Eleven:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Eleven;
				    break;

					case BackgroundEnum.Twelve:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Twelve;
				    break;

					case BackgroundEnum.Orange:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Orange;
				    break;

					case BackgroundEnum.Green:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Green;
				    break;

					case BackgroundEnum.Purple:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Purple;
				    break;

					case BackgroundEnum.Red:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Red;
				    break;

					case BackgroundEnum.White:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.White;
				    break;

					case BackgroundEnum.Black:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Black;
				    break;

					case BackgroundEnum.Meltatia:
				    Services.Settings.SavedBackgroundTheme = BackgroundEnum.Meltatia;
				    break;
				}

				// Published whenever ImgPath is set, even if the picture did not change. It
				// carries the saved colour theme, not the background.
				MessengerService.Publish(new ChangeThemeMessage(this, Services.Settings.SavedTheme));
			}

			// Reached only after all checks pass, so a successful save always closes the view.
			CancelExecute();
		}

		/// <summary>
		/// Closes without writing the pending selections. A password already cleared by
		/// DeletePassword or by the toggle stays cleared.
		/// </summary>
		public override MvxCommand CancelCommand => new MvxCommand(CancelExecute);

		private void CancelExecute()
		{
			NavigationService.getInstance().Close(this);
		}

		/// <summary>
		/// Unlike the commands above, this one is created once and cached in the field, so bindings
		/// get the same instance each time.
		/// </summary>
		private MvxCommand<ThemesEnum> _selectedThemeCommand;
		public MvxCommand<ThemesEnum> SelectedThemeCommand => _selectedThemeCommand ?? (_selectedThemeCommand = new MvxCommand<ThemesEnum>(SelectedThemeExecute));

		/// <summary>
		/// Only records the choice; SaveExecute compares it against the saved theme.
		/// </summary>
		private void SelectedThemeExecute(ThemesEnum item)
		{
			SelectTheme = item;
		}

		private MvxCommand<TileBackgroundColorEnum> _selectedBackgroundThemeCommand;
		public MvxCommand<TileBackgroundColorEnum> SelectedBackgroundThemeCommand => _selectedBackgroundThemeCommand ?? (_selectedBackgroundThemeCommand = new MvxCommand<TileBackgroundColorEnum>(SelectedBackgroundThemeExecute));

		private void SelectedBackgroundThemeExecute(TileBackgroundColorEnum item)
		{
			SelectBackgroundTheme = item;
		}

		/// <summary>
		/// Created anew on every read, like the other uncached commands.
		/// </summary>
		public MvxCommand CameraSettingsCommand => new MvxCommand(CameraSettingsExecute);

		/// <summary>
		/// Opens the camera settings screen without parameters; this view stays on the navigation
		/// stack.
		/// </summary>
		private void CameraSettingsExecute()
		{
			NavigationService.getInstance().ShowViewModel(ViewModelTypeEnum.CS);
		}

		private MvxCommand<LanguagesEnum> _selectedLanguagesCommand;
		public MvxCommand<LanguagesEnum> SelectedLanguagesCommand => _selectedLanguagesCommand ?? (_selectedLanguagesCommand = new MvxCommand<LanguagesEnum>(SelectedLanguagesExecute));

		private void SelectedLanguagesExecute(LanguagesEnum item)
		{
			SelectLanguages = item;
		}

        private MvxCommand _isToggleCheckedCommand;
        public MvxCommand IsToggleCheckedCommand => _isToggleCheckedCommand ?? (_isToggleCheckedCommand = new MvxCommand(IsToggleCheckedExecute));

        /// <summary>
        /// Turning the toggle off removes the stored password at once only while the stored toggle
        /// is already off; otherwise Save removes it.
        /// </summary>
        private void IsToggleCheckedExecute()
		{
            // The property setter raises PropertyChanged, so the bound switch follows this flip.
            IsToggleChecked = !IsToggleChecked;

            if (!IsToggleChecked && !Services.Settings.SavedPasswordToggle)
            {
                DeletePasswordExecute();
            }
		}

        	private MvxCommand<RtspPlayerEnum> _selectedRtspPlayerCommand;
		public MvxCommand<RtspPlayerEnum> SelectedRtspPlayerCommand => _selectedRtspPlayerCommand ?? (_selectedRtspPlayerCommand = new MvxCommand<RtspPlayerEnum>(SelectedRtspPlayerExecute));

		/// <summary>
		/// Stored by SaveExecute only when it differs from Services.Settings.RtspPlayer.
		/// </summary>
		private void SelectedRtspPlayerExecute(RtspPlayerEnum item)
		{
			SelectRtspPlayer = item;
		}

		/// <summary>
		/// The themes and languages offered are the ones the constructor maps, in its index order;
		/// the other lists follow enum value order.
		/// </summary>
		public object ThemeList => new[] { ThemesEnum.Green, ThemesEnum.Purple, ThemesEnum.Orange, ThemesEnum.Red };

		/// <summary>
		/// Every TileBackgroundColorEnum value, in enum value order.
		/// </summary>
		public object TileBackgroundList => Enum.GetValues(typeof(TileBackgroundColorEnum)).Cast<TileBackgroundColorEnum>().Select(e => e);

		public object LanguagesList => new[] { LanguagesEnum.Hungarian, LanguagesEnum.English, LanguagesEnum.German, LanguagesEnum.Sweden, LanguagesEnum.Czech };

		/// <summary>
		/// Every RtspPlayerEnum value, in enum value order.
		/// </summary>
		public object RtspPlayerList => Enum.GetValues(typeof(RtspPlayerEnum)).Cast<RtspPlayerEnum>().Select(e => e);

		/// <summary>
		/// Index of the selected language in LanguagesList. The constructor sets it from the saved
		/// language.
		/// </summary>
		private int _selectedIndex;
		public int SelectedIndex
		{
			get => _selectedIndex;
			set { _selectedIndex = value; RaisePropertyChanged(() => SelectedIndex); }
		}

		/// <summary>
		/// Index of the selected theme in ThemeList.
		/// </summary>
		private int _selectedThemeIndex;
		public int SelectedThemeIndex
		{
			get => _selectedThemeIndex;
			set { _selectedThemeIndex = value; RaisePropertyChanged(() => SelectedThemeIndex); }
		}

        /// <summary>
        /// Index the constructor derives from the saved tile colour. It is not read back by
        /// SaveExecute.
        /// </summary>
        private int _selectedBackgroundIndex;
        public int SelectedBackgroundIndex
        {
            get => _selectedBackgroundIndex;
            set { _selectedBackgroundIndex = value; RaisePropertyChanged(() => SelectedBackgroundIndex); }
        }

		/// <summary>
		/// The item UpExecute and DownExecute reinsert. It must be the object at _itemIndex, or the
		/// list gains one item and loses another.
		/// </summary>
		private NewButtonItem _buttonItem;
		public NewButtonItem ButtonItem
		{
			get => _buttonItem;
			set { _buttonItem = value; RaisePropertyChanged(() => ButtonItem); }
		}

		private LanguagesEnum _selectLanguages;
		public LanguagesEnum SelectLanguages
		{
			get => _selectLanguages;
			set { _selectLanguages = value; RaisePropertyChanged(() => SelectLanguages); }
		}

		private ThemesEnum _selectTheme;
		public ThemesEnum SelectTheme
		{
			get => _selectTheme;
			set { _selectTheme = value; RaisePropertyChanged(() => SelectTheme); }
		}

		private RtspPlayerEnum _selectRtspPlayer;
		public RtspPlayerEnum SelectRtspPlayer
		{
			get => _selectRtspPlayer;
			set { _selectRtspPlayer = value; RaisePropertyChanged(() => SelectRtspPlayer); }
		}

		/// <summary>
		/// Compared against SavedTileBackground on save; a difference triggers a main-list refresh.
		/// </summary>
		private TileBackgroundColorEnum _selectBackgroundTheme;
        public TileBackgroundColorEnum SelectBackgroundTheme
        {
            get => _selectBackgroundTheme;
            set { _selectBackgroundTheme = value; RaisePropertyChanged(() => SelectBackgroundTheme); }
        }

        /// <summary>
        /// Compared with PasswordAgain on save, and stored as the saved password when both match.
        /// </summary>
        private string _password;
        public string Password
        {
            get => _password;
            set { _password = value; RaisePropertyChanged(() => Password); }
        }

        private string _passwordAgain;
        public string PasswordAgain
        {
            get => _passwordAgain;
            set { _passwordAgain = value; RaisePropertyChanged(() => PasswordAgain); }
        }

		/// <summary>
		/// Bound to the up arrow. Set only by the constructor and the three sorting methods.
		/// </summary>
		private bool _isUpEnable;
		public bool IsUpEnable
		{
			get => _isUpEnable;
			set { _isUpEnable = value; RaisePropertyChanged(() => IsUpEnable); }
		}

		private bool _isDownEnable;
		public bool IsDownEnable
		{
			get => _isDownEnable;
			set { _isDownEnable = value; RaisePropertyChanged(() => IsDownEnable); }
		}

		/// <summary>
		/// Null unless at least two buttons were saved. UpExecute and DownExecute assume it is
		/// non-null.
		/// </summary>
		private ObservableCollection<NewButtonItem> _sortList;
		public ObservableCollection<NewButtonItem> SortList
		{
			get => _sortList;
			set { _sortList = value; RaisePropertyChanged(() => SortList); }
		}

		private int _selectedGcIndex;
		public int SelectedGcIndex
		{
			get => _selectedGcIndex;
			set { _selectedGcIndex = value; RaisePropertyChanged(() => SelectedGcIndex); }
		}

		/// <summary>
		/// Shows or hides the reordering controls; decided once, in the constructor.
		/// </summary>
		private bool _isEnableSorting;
		public bool IsEnableSorting
		{
			get => _isEnableSorting;
			set { _isEnableSorting = value; RaisePropertyChanged(() => IsEnableSorting); }
		}

        /// <summary>
        /// SaveExecute reads the backing field directly, so both always agree.
        /// </summary>
        private bool _isToggleChecked;
        public bool IsToggleChecked
        {
            get => _isToggleChecked;
            set { _isToggleChecked = value; RaisePropertyChanged(() => IsToggleChecked); }
        }

		/// <summary>
		/// Must contain at least four '/'-separated segments, the fourth naming a BackgroundEnum
		/// value, for SaveExecute to parse it.
		/// </summary>
		private string _imgPath;
		public string ImgPath
		{
			get => _imgPath;
			set { _imgPath = value; RaisePropertyChanged(() => ImgPath); }
		}
	}
}
