#pragma warning disable 1591

namespace GateControl.Droid
{
	public partial class Resource
	{
		public partial class Integer
		{
			static Integer()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Integer()
			{
			}
		}

		public class Layout
		{
			// aapt resource value: 0x7f090000
			public const int abc_action_bar_title_item = 2131296256;

			// aapt resource value: 0x7f090001
			public const int abc_action_bar_up_container = 2131296257;

			// aapt resource value: 0x7f090002
			public const int abc_action_menu_item_layout = 2131296258;

			// aapt resource value: 0x7f090003
			public const int abc_action_menu_layout = 2131296259;

			// aapt resource value: 0x7f090004
			public const int abc_action_mode_bar = 2131296260;

			// aapt resource value: 0x7f090005
			public const int abc_action_mode_close_item_material = 2131296261;

			// aapt resource value: 0x7f090006
			public const int abc_activity_chooser_view = 2131296262;

			// aapt resource value: 0x7f090007
			public const int abc_activity_chooser_view_list_item = 2131296263;

			// aapt resource value: 0x7f090008
			public const int abc_alert_dialog_button_bar_material = 2131296264;

			// aapt resource value: 0x7f090009
			public const int abc_alert_dialog_material = 2131296265;

			// aapt resource value: 0x7f09000a
			public const int abc_alert_dialog_title_material = 2131296266;

			// aapt resource value: 0x7f09000b
			public const int abc_cascading_menu_item_layout = 2131296267;

			// aapt resource value: 0x7f09000c
			public const int abc_dialog_title_material = 2131296268;

			// aapt resource value: 0x7f09000d
			public const int abc_expanded_menu_layout = 2131296269;

			// aapt resource value: 0x7f09000e
			public const int abc_list_menu_item_checkbox = 2131296270;

			// aapt resource value: 0x7f09000f
			public const int abc_list_menu_item_icon = 2131296271;

			// aapt resource value: 0x7f090010
			public const int abc_list_menu_item_layout = 2131296272;

			// aapt resource value: 0x7f090011
			public const int abc_list_menu_item_radio = 2131296273;

			// aapt resource value: 0x7f090012
			public const int abc_popup_menu_header_item_layout = 2131296274;

			// aapt resource value: 0x7f090013
			public const int abc_popup_menu_item_layout = 2131296275;

			// aapt resource value: 0x7f090014
			public const int abc_screen_content_include = 2131296276;

			// aapt resource value: 0x7f090015
			public const int abc_screen_simple = 2131296277;

			// aapt resource value: 0x7f090016
			public const int abc_screen_simple_overlay_action_mode = 2131296278;

			// aapt resource value: 0x7f090017
			public const int abc_screen_toolbar = 2131296279;

			// aapt resource value: 0x7f090018
			public const int abc_search_dropdown_item_icons_2line = 2131296280;

			// aapt resource value: 0x7f090019
			public const int abc_search_view = 2131296281;

			// aapt resource value: 0x7f09001a
			public const int abc_select_dialog_material = 2131296282;

			// aapt resource value: 0x7f09001b
			public const int abc_tooltip = 2131296283;

			// aapt resource value: 0x7f09001c
			public const int AddOrDeleteUserView = 2131296284;

			// aapt resource value: 0x7f09001d
			public const int CalendarDialog = 2131296285;

			// aapt resource value: 0x7f09001e
			public const int CalendarItems = 2131296286;

			// aapt resource value: 0x7f09001f
			public const int CalendarLayout = 2131296287;

			// aapt resource value: 0x7f090020
			public const int CameraAuthDialog = 2131296288;

			// aapt resource value: 0x7f090021
			public const int CameraSettingsView = 2131296289;

			// aapt resource value: 0x7f090022
			public const int camerasettingsview_listelement = 2131296290;

			// aapt resource value: 0x7f090023
			public const int CheckVideoView = 2131296291;

			// aapt resource value: 0x7f090024
			public const int ConfigureLayout = 2131296292;

			// aapt resource value: 0x7f090025
			public const int ContactView = 2131296293;

			// aapt resource value: 0x7f090026
			public const int CustomProgressDialog = 2131296294;

			// aapt resource value: 0x7f090027
			public const int CustomToast = 2131296295;

			// aapt resource value: 0x7f090028
			public const int DashboardDeviceRegistration_ListElement = 2131296296;

			// aapt resource value: 0x7f090029
			public const int DashboardEntrySchemes = 2131296297;

			// aapt resource value: 0x7f09002a
			public const int DashboardEntrySchemes_ListElement = 2131296298;

			// aapt resource value: 0x7f09002b
			public const int DashboardEventLog = 2131296299;

			// aapt resource value: 0x7f09002c
			public const int DashboardEventLog_ListElement = 2131296300;

			// aapt resource value: 0x7f09002d
			public const int DashboardGlobalRule = 2131296301;

			// aapt resource value: 0x7f09002e
			public const int dashboardglobalrule_listelement = 2131296302;

			// aapt resource value: 0x7f09002f
			public const int DashboardHolidays = 2131296303;

			// aapt resource value: 0x7f090030
			public const int DashboardMainScreen = 2131296304;

			// aapt resource value: 0x7f090031
			public const int DashboardMainScreen_ListElement = 2131296305;

			// aapt resource value: 0x7f090032
			public const int DashboardSettings = 2131296306;

			// aapt resource value: 0x7f090033
			public const int DashboardStatus = 2131296307;

			// aapt resource value: 0x7f090034
			public const int DashboardStatus_InputItemListElement = 2131296308;

			// aapt resource value: 0x7f090035
			public const int DashboardStatus_OutputItemListElement = 2131296309;

			// aapt resource value: 0x7f090036
			public const int DashboardTimerControl = 2131296310;

			// aapt resource value: 0x7f090037
			public const int DashboardTimerControl_ListElement = 2131296311;

			// aapt resource value: 0x7f090038
			public const int DashboardTimerControlList_ListElement = 2131296312;

			// aapt resource value: 0x7f090039
			public const int DashboardUsers = 2131296313;

			// aapt resource value: 0x7f09003a
			public const int DashboardUsers_ListElement = 2131296314;

			// aapt resource value: 0x7f09003b
			public const int DashboardView = 2131296315;

			// aapt resource value: 0x7f09003c
			public const int DeviceRegistrationView = 2131296316;

			// aapt resource value: 0x7f09003d
			public const int DialogButtons = 2131296317;

			// aapt resource value: 0x7f09003e
			public const int EditEntrySchemeView = 2131296318;

			// aapt resource value: 0x7f09003f
			public const int EditGlobalRuleView = 2131296319;

			// aapt resource value: 0x7f090040
			public const int EditTimerControlView = 2131296320;

			// aapt resource value: 0x7f090041
			public const int EditTimerControlView_ListElement = 2131296321;

			// aapt resource value: 0x7f090042
			public const int EditUserView = 2131296322;

			// aapt resource value: 0x7f090043
			public const int EditUserView_ListElement = 2131296323;

			// aapt resource value: 0x7f090044
			public const int EventLogDialog = 2131296324;

			// aapt resource value: 0x7f090045
			public const int EventLogTypeSpinner_DropDownItemTemplate = 2131296325;

			// aapt resource value: 0x7f090046
			public const int EventLogTypeSpinner_ItemTemplate = 2131296326;

			// aapt resource value: 0x7f090047
			public const int GateControlDetailsView = 2131296327;

			// aapt resource value: 0x7f090048
			public const int GateRegistrationView = 2131296328;

			// aapt resource value: 0x7f090049
			public const int IconsView = 2131296329;

			// aapt resource value: 0x7f09004a
			public const int IconsView_GridElement = 2131296330;

			// aapt resource value: 0x7f09004b
			public const int InternetRegView = 2131296331;

			// aapt resource value: 0x7f09004c
			public const int LogTypeSpinner_DropDownItemTemplate = 2131296332;

			// aapt resource value: 0x7f09004d
			public const int LogTypeSpinner_ItemTemplate = 2131296333;

			// aapt resource value: 0x7f09004e
			public const int Main = 2131296334;

			// aapt resource value: 0x7f09004f
			public const int Menu_Fragment = 2131296335;

			// aapt resource value: 0x7f090050
			public const int menu_frame = 2131296336;

			// aapt resource value: 0x7f090051
			public const int menu_frame_2 = 2131296337;

			// aapt resource value: 0x7f090052
			public const int menu_frame_two = 2131296338;

			// aapt resource value: 0x7f090053
			public const int Menu_ListElement = 2131296339;

			// aapt resource value: 0x7f090054
			public const int ModuleSettings_GateList = 2131296340;

			// aapt resource value: 0x7f090055
			public const int ModuleSettingsView = 2131296341;

			// aapt resource value: 0x7f090056
			public const int NewButtonSpinner_DropDownItemTemplate = 2131296342;

			// aapt resource value: 0x7f090057
			public const int NewButtonSpinner_ItemTemplate = 2131296343;

			// aapt resource value: 0x7f090058
			public const int NewControlButtonView = 2131296344;

			// aapt resource value: 0x7f090059
			public const int notification_action = 2131296345;

			// aapt resource value: 0x7f09005a
			public const int notification_action_tombstone = 2131296346;

			// aapt resource value: 0x7f09005b
			public const int notification_media_action = 2131296347;

			// aapt resource value: 0x7f09005c
			public const int notification_media_cancel_action = 2131296348;

			// aapt resource value: 0x7f09005d
			public const int notification_template_big_media = 2131296349;

			// aapt resource value: 0x7f09005e
			public const int notification_template_big_media_custom = 2131296350;

			// aapt resource value: 0x7f09005f
			public const int notification_template_big_media_narrow = 2131296351;

			// aapt resource value: 0x7f090060
			public const int notification_template_big_media_narrow_custom = 2131296352;

			// aapt resource value: 0x7f090061
			public const int notification_template_custom_big = 2131296353;

			// aapt resource value: 0x7f090062
			public const int notification_template_icon_group = 2131296354;

			// aapt resource value: 0x7f090063
			public const int notification_template_lines_media = 2131296355;

			// aapt resource value: 0x7f090064
			public const int notification_template_media = 2131296356;

			// aapt resource value: 0x7f090065
			public const int notification_template_media_custom = 2131296357;

			// aapt resource value: 0x7f090066
			public const int notification_template_part_chronometer = 2131296358;

			// aapt resource value: 0x7f090067
			public const int notification_template_part_time = 2131296359;

			// aapt resource value: 0x7f090068
			public const int PasswordView = 2131296360;

			// aapt resource value: 0x7f090069
			public const int ReadioButton = 2131296361;

			// aapt resource value: 0x7f09006a
			public const int RenderVideoPlayerView = 2131296362;

			// aapt resource value: 0x7f09006b
			public const int SecondaryMenu_ListElement = 2131296363;

			// aapt resource value: 0x7f09006c
			public const int select_dialog_item_material = 2131296364;

			// aapt resource value: 0x7f09006d
			public const int select_dialog_multichoice_material = 2131296365;

			// aapt resource value: 0x7f09006e
			public const int select_dialog_singlechoice_material = 2131296366;

			// aapt resource value: 0x7f09006f
			public const int SelectDatesDialog = 2131296367;

			// aapt resource value: 0x7f090070
			public const int ShowCameraTestView = 2131296368;

			// aapt resource value: 0x7f090071
			public const int ShowCameraView = 2131296369;

			// aapt resource value: 0x7f090072
			public const int slidingmenumain = 2131296370;

			// aapt resource value: 0x7f090073
			public const int SmsRegView = 2131296371;

			// aapt resource value: 0x7f090074
			public const int Spinner_DropDownItemTemplate = 2131296372;

			// aapt resource value: 0x7f090075
			public const int Spinner_ItemTemplate = 2131296373;

			// aapt resource value: 0x7f090076
			public const int Spinner_SimpleDropDownItemTemplate = 2131296374;

			// aapt resource value: 0x7f090077
			public const int Spinner_SimpleItemTemplate = 2131296375;

			// aapt resource value: 0x7f090078
			public const int SplashScreen = 2131296376;

			// aapt resource value: 0x7f090079
			public const int support_simple_spinner_dropdown_item = 2131296377;

			// aapt resource value: 0x7f09007a
			public const int title = 2131296378;

			// aapt resource value: 0x7f09007b
			public const int UsersFilterDialog = 2131296379;

			// aapt resource value: 0x7f09007c
			public const int UserSpinner_DropDownItemTemplate = 2131296380;

			// aapt resource value: 0x7f09007d
			public const int UserSpinner_ItemTemplate = 2131296381;

			// aapt resource value: 0x7f09007e
			public const int widget_gate = 2131296382;

			// aapt resource value: 0x7f09007f
			public const int zxingscanneractivitylayout = 2131296383;

			// aapt resource value: 0x7f090080
			public const int zxingscannerfragmentlayout = 2131296384;

			static Layout()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout()
			{
			}
			
			// aapt resource value: 0x7F090081
			public const int ActivityPasswordView = 2131296385;
			
			// aapt resource value: 0x7F090082
			public const int CalendarItemLayout = 2131296386;
			
			// aapt resource value: 0x7F090083
			public const int CameraSettingsLayout = 2131296387;
			
			// aapt resource value: 0x7F090084
			public const int HolidaysFragment = 2131296388;
			
			// aapt resource value: 0x7F090085
			public const int NumberPickerLayout = 2131296389;
			
			// aapt resource value: 0x7F090086
			public const int RadioButtonStyle = 2131296390;
			
			// aapt resource value: 0x7F090087
			public const int StatusFragment = 2131296391;
			
			// aapt resource value: 0x7F090088
			public const int VideoPlayerRenderView = 2131296392;
			
			// aapt resource value: 0x7F090089
			public const int activity_configure_app_widget = 2131296393;
			
			// aapt resource value: 0x7F09008A
			public const int addOrDeleteUserLayout = 2131296394;
			
			// aapt resource value: 0x7F09008B
			public const int application_log_filter = 2131296395;
			
			// aapt resource value: 0x7F09008C
			public const int backgroundViewLayout = 2131296396;
			
			// aapt resource value: 0x7F09008D
			public const int datetimepicker_dialog = 2131296397;
			
			// aapt resource value: 0x7F09008E
			public const int dialog_camera_login = 2131296398;
			
			// aapt resource value: 0x7F09008F
			public const int dialog_event_log = 2131296399;
			
			// aapt resource value: 0x7F090090
			public const int dialog_progress_with_cancel = 2131296400;
			
			// aapt resource value: 0x7F090091
			public const int dialog_users_filter = 2131296401;
			
			// aapt resource value: 0x7F090092
			public const int edit_timer_layout = 2131296402;
			
			// aapt resource value: 0x7F090093
			public const int entry_schemes = 2131296403;
			
			// aapt resource value: 0x7F090094
			public const int event_log_filter = 2131296404;
			
			// aapt resource value: 0x7F090095
			public const int fragment_left_menu = 2131296405;
			
			// aapt resource value: 0x7F090096
			public const int fragment_right_menu = 2131296406;
			
			// aapt resource value: 0x7F090097
			public const int global_rule = 2131296407;
			
			// aapt resource value: 0x7F090098
			public const int icon_item = 2131296408;
			
			// aapt resource value: 0x7F090099
			public const int item_gate_and_house = 2131296409;
			
			// aapt resource value: 0x7F09009A
			public const int item_output = 2131296410;
			
			// aapt resource value: 0x7F09009B
			public const int new_button_item = 2131296411;
			
			// aapt resource value: 0x7F09009C
			public const int settings = 2131296412;
			
			// aapt resource value: 0x7F09009D
			public const int timer_control = 2131296413;
			
			// aapt resource value: 0x7F09009E
			public const int toast = 2131296414;
			
			// aapt resource value: 0x7F09009F
			public const int users = 2131296415;
			
			// aapt resource value: 0x7F0900A0
			public const int widget_layout = 2131296416;
			
			// aapt resource value: 0x7F0900A1
			public const int input_item = 2131296417;
		}

		public class Raw
		{
			// aapt resource value: 0x7f0a0000
			public const int gateError = 2131361792;

			// aapt resource value: 0x7f0a0001
			public const int new_registration = 2131361793;

			// aapt resource value: 0x7f0a0002
			public const int open_failed = 2131361794;

			// aapt resource value: 0x7f0a0003
			public const int registration_accepted = 2131361795;

			// aapt resource value: 0x7f0a0004
			public const int registration_denied = 2131361796;

			// aapt resource value: 0x7f0a0005
			public const int ring = 2131361797;
			
			static Raw()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Raw()
			{
			}
		}

		public class String
		{
			// aapt resource value: 0x7f0b0014
			public const int abc_action_bar_home_description = 2131427348;

			// aapt resource value: 0x7f0b0015
			public const int abc_action_bar_up_description = 2131427349;

			// aapt resource value: 0x7f0b0016
			public const int abc_action_menu_overflow_description = 2131427350;

			// aapt resource value: 0x7f0b0017
			public const int abc_action_mode_done = 2131427351;

			// aapt resource value: 0x7f0b0018
			public const int abc_activity_chooser_view_see_all = 2131427352;

			// aapt resource value: 0x7f0b0019
			public const int abc_activitychooserview_choose_application = 2131427353;

			// aapt resource value: 0x7f0b001a
			public const int abc_capital_off = 2131427354;

			// aapt resource value: 0x7f0b001b
			public const int abc_capital_on = 2131427355;

			// aapt resource value: 0x7f0b001c
			public const int abc_font_family_body_1_material = 2131427356;

			// aapt resource value: 0x7f0b001d
			public const int abc_font_family_body_2_material = 2131427357;

			// aapt resource value: 0x7f0b001e
			public const int abc_font_family_button_material = 2131427358;

			// aapt resource value: 0x7f0b001f
			public const int abc_font_family_caption_material = 2131427359;

			// aapt resource value: 0x7f0b0020
			public const int abc_font_family_display_1_material = 2131427360;

			// aapt resource value: 0x7f0b0021
			public const int abc_font_family_display_2_material = 2131427361;

			// aapt resource value: 0x7f0b0022
			public const int abc_font_family_display_3_material = 2131427362;

			// aapt resource value: 0x7f0b0023
			public const int abc_font_family_display_4_material = 2131427363;

			// aapt resource value: 0x7f0b0024
			public const int abc_font_family_headline_material = 2131427364;

			// aapt resource value: 0x7f0b0025
			public const int abc_font_family_menu_material = 2131427365;

			// aapt resource value: 0x7f0b0026
			public const int abc_font_family_subhead_material = 2131427366;

			// aapt resource value: 0x7f0b0027
			public const int abc_font_family_title_material = 2131427367;

			// aapt resource value: 0x7f0b0028
			public const int abc_menu_alt_shortcut_label = 2131427368;

			// aapt resource value: 0x7f0b0029
			public const int abc_menu_ctrl_shortcut_label = 2131427369;

			// aapt resource value: 0x7f0b002a
			public const int abc_menu_delete_shortcut_label = 2131427370;

			// aapt resource value: 0x7f0b002b
			public const int abc_menu_enter_shortcut_label = 2131427371;

			// aapt resource value: 0x7f0b002c
			public const int abc_menu_function_shortcut_label = 2131427372;

			// aapt resource value: 0x7f0b002d
			public const int abc_menu_meta_shortcut_label = 2131427373;

			// aapt resource value: 0x7f0b002e
			public const int abc_menu_shift_shortcut_label = 2131427374;

			// aapt resource value: 0x7f0b002f
			public const int abc_menu_space_shortcut_label = 2131427375;

			// aapt resource value: 0x7f0b0030
			public const int abc_menu_sym_shortcut_label = 2131427376;

			// aapt resource value: 0x7f0b0031
			public const int abc_prepend_shortcut_label = 2131427377;

			// aapt resource value: 0x7f0b0032
			public const int abc_search_hint = 2131427378;

			// aapt resource value: 0x7f0b0033
			public const int abc_searchview_description_clear = 2131427379;

			// aapt resource value: 0x7f0b0034
			public const int abc_searchview_description_query = 2131427380;

			// aapt resource value: 0x7f0b0035
			public const int abc_searchview_description_search = 2131427381;

			// aapt resource value: 0x7f0b0036
			public const int abc_searchview_description_submit = 2131427382;

			// aapt resource value: 0x7f0b0037
			public const int abc_searchview_description_voice = 2131427383;

			// aapt resource value: 0x7f0b0038
			public const int abc_shareactionprovider_share_with = 2131427384;

			// aapt resource value: 0x7f0b0039
			public const int abc_shareactionprovider_share_with_application = 2131427385;

			// aapt resource value: 0x7f0b003a
			public const int abc_toolbar_collapse_description = 2131427386;

			// aapt resource value: 0x7f0b0000
			public const int AddGateControl = 2131427328;

			// aapt resource value: 0x7f0b0001
			public const int ApplicationName = 2131427329;

			// aapt resource value: 0x7f0b003b
			public const int app_name = 2131427387;

			// aapt resource value: 0x7f0b0002
			public const int AuthenticationProblem = 2131427330;

			// aapt resource value: 0x7f0b0003
			public const int Cancel = 2131427331;

			// aapt resource value: 0x7f0b0004
			public const int ChangePermissionDuringOpening = 2131427332;

			// aapt resource value: 0x7f0b003c
			public const int com_crashlytics_android_build_id = 2131427388;

			// aapt resource value: 0x7f0b003d
			public const int common_google_play_services_enable_button = 2131427389;

			// aapt resource value: 0x7f0b003e
			public const int common_google_play_services_enable_text = 2131427390;

			// aapt resource value: 0x7f0b003f
			public const int common_google_play_services_enable_title = 2131427391;

			// aapt resource value: 0x7f0b0040
			public const int common_google_play_services_install_button = 2131427392;

			// aapt resource value: 0x7f0b0041
			public const int common_google_play_services_install_text = 2131427393;

			// aapt resource value: 0x7f0b0042
			public const int common_google_play_services_install_title = 2131427394;

			// aapt resource value: 0x7f0b0043
			public const int common_google_play_services_notification_channel_name = 2131427395;

			// aapt resource value: 0x7f0b0044
			public const int common_google_play_services_notification_ticker = 2131427396;

			// aapt resource value: 0x7f0b0045
			public const int common_google_play_services_unknown_issue = 2131427397;

			// aapt resource value: 0x7f0b0046
			public const int common_google_play_services_unsupported_text = 2131427398;

			// aapt resource value: 0x7f0b0047
			public const int common_google_play_services_update_button = 2131427399;

			// aapt resource value: 0x7f0b0048
			public const int common_google_play_services_update_text = 2131427400;

			// aapt resource value: 0x7f0b0049
			public const int common_google_play_services_update_title = 2131427401;

			// aapt resource value: 0x7f0b004a
			public const int common_google_play_services_updating_text = 2131427402;

			// aapt resource value: 0x7f0b004b
			public const int common_google_play_services_wear_update_text = 2131427403;

			// aapt resource value: 0x7f0b004c
			public const int common_open_on_phone = 2131427404;

			// aapt resource value: 0x7f0b004d
			public const int common_signin_button_text = 2131427405;

			// aapt resource value: 0x7f0b004e
			public const int common_signin_button_text_long = 2131427406;

			// aapt resource value: 0x7f0b004f
			public const int default_web_client_id = 2131427407;

			// aapt resource value: 0x7f0b0050
			public const int fcm_fallback_notification_channel_label = 2131427408;

			// aapt resource value: 0x7f0b0051
			public const int firebase_database_url = 2131427409;

			// aapt resource value: 0x7f0b0052
			public const int gcm_defaultSenderId = 2131427410;

			// aapt resource value: 0x7f0b0053
			public const int gcm_fallback_notification_channel_label = 2131427411;

			// aapt resource value: 0x7f0b0054
			public const int google_api_key = 2131427412;

			// aapt resource value: 0x7f0b0055
			public const int google_app_id = 2131427413;

			// aapt resource value: 0x7f0b0056
			public const int google_crash_reporting_api_key = 2131427414;

			// aapt resource value: 0x7f0b0057
			public const int google_storage_bucket = 2131427415;

			// aapt resource value: 0x7f0b0005
			public const int EmptyGcListMessage = 2131427333;

			// aapt resource value: 0x7f0b0006
			public const int EmptyGcListTitle = 2131427334;

			// aapt resource value: 0x7f0b0007
			public const int EmptyPhoneNumber = 2131427335;

			// aapt resource value: 0x7f0b0008
			public const int EmptySelectedItem = 2131427336;

			// aapt resource value: 0x7f0b0009
			public const int ErrorFirst = 2131427337;

			// aapt resource value: 0x7f0b000a
			public const int Gate1 = 2131427338;

			// aapt resource value: 0x7f0b000b
			public const int Gate2 = 2131427339;

			// aapt resource value: 0x7f0b000c
			public const int HolderKey = 2131427340;

			// aapt resource value: 0x7f0b000d
			public const int OK = 2131427341;

			// aapt resource value: 0x7f0b0058
			public const int project_id = 2131427416;

			// aapt resource value: 0x7f0b000e
			public const int RingFirst = 2131427342;

			// aapt resource value: 0x7f0b000f
			public const int RingSecond = 2131427343;

			// aapt resource value: 0x7f0b0010
			public const int SaveWidget = 2131427344;

			// aapt resource value: 0x7f0b0059
			public const int search_menu_title = 2131427417;

			// aapt resource value: 0x7f0b005a
			public const int selectText = 2131427418;

			// aapt resource value: 0x7f0b0011
			public const int SentOutOpeningPulse = 2131427345;

			// aapt resource value: 0x7f0b005b
			public const int status_bar_notification_info_overflow = 2131427419;

			// aapt resource value: 0x7f0b0012
			public const int TitleFirst = 2131427346;

			// aapt resource value: 0x7f0b0013
			public const int TitleSecond = 2131427347;

			// aapt resource value: 0x7f0b005c
			public const int widget_name = 2131427420;
			
			static String()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String()
			{
			}
			
			// aapt resource value: 0x7F0B005D
			public const int A_kapu_offline_allapotba_kerult = 2131427421;
			
			// aapt resource value: 0x7F0B005E
			public const int A_kapu_offline_hatarozatlan_ideig_fut = 2131427422;
			
			// aapt resource value: 0x7F0B005F
			public const int Asterisk = 2131427423;
		}
	}
}

#pragma warning restore 1591
