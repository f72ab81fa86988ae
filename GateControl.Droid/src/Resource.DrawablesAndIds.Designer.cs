#pragma warning disable 1591

namespace GateControl.Droid
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		
		public partial class Drawable
		{
			
			// aapt resource value: 0x7F060000
			public const int _new = 2131099648;
			
			// aapt resource value: 0x7F060001
			public const int abc_ab_share_pack_mtrl_alpha = 2131099649;
			
			// aapt resource value: 0x7F060002
			public const int abc_action_bar_item_background_material = 2131099650;
			
			// aapt resource value: 0x7F060003
			public const int abc_btn_borderless_material = 2131099651;
			
			// aapt resource value: 0x7F060004
			public const int abc_btn_check_material = 2131099652;
			
			// aapt resource value: 0x7F060005
			public const int abc_btn_check_to_on_mtrl_000 = 2131099653;
			
			// aapt resource value: 0x7F060006
			public const int abc_btn_check_to_on_mtrl_015 = 2131099654;
			
			// aapt resource value: 0x7F060007
			public const int abc_btn_colored_material = 2131099655;
			
			// aapt resource value: 0x7F060008
			public const int abc_btn_default_mtrl_shape = 2131099656;
			
			// aapt resource value: 0x7F060009
			public const int abc_btn_radio_material = 2131099657;
			
			// aapt resource value: 0x7F06000A
			public const int abc_btn_radio_to_on_mtrl_000 = 2131099658;
			
			// aapt resource value: 0x7F06000B
			public const int abc_btn_radio_to_on_mtrl_015 = 2131099659;
			
			// aapt resource value: 0x7F06000C
			public const int abc_btn_switch_to_on_mtrl_00001 = 2131099660;
			
			// aapt resource value: 0x7F06000D
			public const int abc_btn_switch_to_on_mtrl_00012 = 2131099661;
			
			// aapt resource value: 0x7F06000E
			public const int abc_cab_background_internal_bg = 2131099662;
			
			// aapt resource value: 0x7F06000F
			public const int abc_cab_background_top_material = 2131099663;
			
			// aapt resource value: 0x7F060010
			public const int abc_cab_background_top_mtrl_alpha = 2131099664;
			
			// aapt resource value: 0x7F060011
			public const int abc_control_background_material = 2131099665;
			
			// aapt resource value: 0x7F060012
			public const int abc_dialog_material_background = 2131099666;
			
			// aapt resource value: 0x7F060013
			public const int abc_edit_text_material = 2131099667;
			
			// aapt resource value: 0x7F060014
			public const int abc_ic_ab_back_material = 2131099668;
			
			// aapt resource value: 0x7F060015
			public const int abc_ic_arrow_drop_right_black_24dp = 2131099669;
			
			// aapt resource value: 0x7F060016
			public const int abc_ic_clear_material = 2131099670;
			
			// aapt resource value: 0x7F060017
			public const int abc_ic_commit_search_api_mtrl_alpha = 2131099671;
			
			// aapt resource value: 0x7F060018
			public const int abc_ic_go_search_api_material = 2131099672;
			
			// aapt resource value: 0x7F060019
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2131099673;
			
			// aapt resource value: 0x7F06001A
			public const int abc_ic_menu_cut_mtrl_alpha = 2131099674;
			
			// aapt resource value: 0x7F06001B
			public const int abc_ic_menu_overflow_material = 2131099675;
			
			// aapt resource value: 0x7F06001C
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2131099676;
			
			// aapt resource value: 0x7F06001D
			public const int abc_ic_menu_selectall_mtrl_alpha = 2131099677;
			
			// aapt resource value: 0x7F06001E
			public const int abc_ic_menu_share_mtrl_alpha = 2131099678;
			
			// aapt resource value: 0x7F06001F
			public const int abc_ic_search_api_material = 2131099679;
			
			// aapt resource value: 0x7F060020
			public const int abc_ic_star_black_16dp = 2131099680;
			
			// aapt resource value: 0x7F060021
			public const int abc_ic_star_black_36dp = 2131099681;
			
			// aapt resource value: 0x7F060022
			public const int abc_ic_star_black_48dp = 2131099682;
			
			// aapt resource value: 0x7F060023
			public const int abc_ic_star_half_black_16dp = 2131099683;
			
			// aapt resource value: 0x7F060024
			public const int abc_ic_star_half_black_36dp = 2131099684;
			
			// aapt resource value: 0x7F060025
			public const int abc_ic_star_half_black_48dp = 2131099685;
			
			// aapt resource value: 0x7F060026
			public const int abc_ic_voice_search_api_material = 2131099686;
			
			// aapt resource value: 0x7F060027
			public const int abc_item_background_holo_dark = 2131099687;
			
			// aapt resource value: 0x7F060028
			public const int abc_item_background_holo_light = 2131099688;
			
			// aapt resource value: 0x7F060029
			public const int abc_list_divider_material = 2131099689;
			
			// aapt resource value: 0x7F06002A
			public const int abc_list_divider_mtrl_alpha = 2131099690;
			
			// aapt resource value: 0x7F06002B
			public const int abc_list_focused_holo = 2131099691;
			
			// aapt resource value: 0x7F06002C
			public const int abc_list_longpressed_holo = 2131099692;
			
			// aapt resource value: 0x7F06002D
			public const int abc_list_pressed_holo_dark = 2131099693;
			
			// aapt resource value: 0x7F06002E
			public const int abc_list_pressed_holo_light = 2131099694;
			
			// aapt resource value: 0x7F06002F
			public const int abc_list_selector_background_transition_holo_dark = 2131099695;
			
			// aapt resource value: 0x7F060030
			public const int abc_list_selector_background_transition_holo_light = 2131099696;
			
			// aapt resource value: 0x7F060031
			public const int abc_list_selector_disabled_holo_dark = 2131099697;
			
			// aapt resource value: 0x7F060032
			public const int abc_list_selector_disabled_holo_light = 2131099698;
			
			// aapt resource value: 0x7F060033
			public const int abc_list_selector_holo_dark = 2131099699;
			
			// aapt resource value: 0x7F060034
			public const int abc_list_selector_holo_light = 2131099700;
			
			// aapt resource value: 0x7F060035
			public const int abc_menu_hardkey_panel_mtrl_mult = 2131099701;
			
			// aapt resource value: 0x7F060036
			public const int abc_popup_background_mtrl_mult = 2131099702;
			
			// aapt resource value: 0x7F060037
			public const int abc_ratingbar_indicator_material = 2131099703;
			
			// aapt resource value: 0x7F060038
			public const int abc_ratingbar_material = 2131099704;
			
			// aapt resource value: 0x7F060039
			public const int abc_ratingbar_small_material = 2131099705;
			
			// aapt resource value: 0x7F06003A
			public const int abc_scrubber_control_off_mtrl_alpha = 2131099706;
			
			// aapt resource value: 0x7F06003B
			public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131099707;
			
			// aapt resource value: 0x7F06003C
			public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131099708;
			
			// aapt resource value: 0x7F06003D
			public const int abc_scrubber_primary_mtrl_alpha = 2131099709;
			
			// aapt resource value: 0x7F06003E
			public const int abc_scrubber_track_mtrl_alpha = 2131099710;
			
			// aapt resource value: 0x7F06003F
			public const int abc_seekbar_thumb_material = 2131099711;
			
			// aapt resource value: 0x7F060040
			public const int abc_seekbar_tick_mark_material = 2131099712;
			
			// aapt resource value: 0x7F060041
			public const int abc_seekbar_track_material = 2131099713;
			
			// aapt resource value: 0x7F060042
			public const int abc_spinner_mtrl_am_alpha = 2131099714;
			
			// aapt resource value: 0x7F060043
			public const int abc_spinner_textfield_background_material = 2131099715;
			
			// aapt resource value: 0x7F060044
			public const int abc_switch_thumb_material = 2131099716;
			
			// aapt resource value: 0x7F060045
			public const int abc_switch_track_mtrl_alpha = 2131099717;
			
			// aapt resource value: 0x7F060046
			public const int abc_tab_indicator_material = 2131099718;
			
			// aapt resource value: 0x7F060047
			public const int abc_tab_indicator_mtrl_alpha = 2131099719;
			
			// aapt resource value: 0x7F060048
			public const int abc_text_cursor_material = 2131099720;
			
			// aapt resource value: 0x7F060049
			public const int abc_text_select_handle_left_mtrl_dark = 2131099721;
			
			// aapt resource value: 0x7F06004A
			public const int abc_text_select_handle_left_mtrl_light = 2131099722;
			
			// aapt resource value: 0x7F06004B
			public const int abc_text_select_handle_middle_mtrl_dark = 2131099723;
			
			// aapt resource value: 0x7F06004C
			public const int abc_text_select_handle_middle_mtrl_light = 2131099724;
			
			// aapt resource value: 0x7F06004D
			public const int abc_text_select_handle_right_mtrl_dark = 2131099725;
			
			// aapt resource value: 0x7F06004E
			public const int abc_text_select_handle_right_mtrl_light = 2131099726;
			
			// aapt resource value: 0x7F06004F
			public const int abc_textfield_activated_mtrl_alpha = 2131099727;
			
			// aapt resource value: 0x7F060050
			public const int abc_textfield_default_mtrl_alpha = 2131099728;
			
			// aapt resource value: 0x7F060051
			public const int abc_textfield_search_activated_mtrl_alpha = 2131099729;
			
			// aapt resource value: 0x7F060052
			public const int abc_textfield_search_default_mtrl_alpha = 2131099730;
			
			// aapt resource value: 0x7F060053
			public const int abc_textfield_search_material = 2131099731;
			
			// aapt resource value: 0x7F060054
			public const int abc_vector_test = 2131099732;
			
			// aapt resource value: 0x7F060055
			public const int about = 2131099733;
			
			// aapt resource value: 0x7F060056
			public const int active = 2131099734;
			
			// aapt resource value: 0x7F060057
			public const int Admin = 2131099735;
			
			// aapt resource value: 0x7F060058
			public const int arrow_down = 2131099736;
			
			// aapt resource value: 0x7F060059
			public const int arrow_down_white = 2131099737;
			
			// aapt resource value: 0x7F06005A
			public const int background = 2131099738;
			
			// aapt resource value: 0x7F06005B
			public const int Background_Black = 2131099739;
			
			// aapt resource value: 0x7F06005C
			public const int Background_Blue = 2131099740;
			
			// aapt resource value: 0x7F06005D
			public const int Background_Green = 2131099741;
			
			// aapt resource value: 0x7F06005E
			public const int Background_Meltatia = 2131099742;
			
			// aapt resource value: 0x7F06005F
			public const int Background_Orange = 2131099743;
			
			// aapt resource value: 0x7F060060
			public const int Background_Purple = 2131099744;
			
			// aapt resource value: 0x7F060061
			public const int Background_Red = 2131099745;
			
			// aapt resource value: 0x7F060062
			public const int Background_Turquoise = 2131099746;
			
			// aapt resource value: 0x7F060063
			public const int Background_White = 2131099747;
			
			// aapt resource value: 0x7F060064
			public const int Background_Yellow = 2131099748;
			
			// aapt resource value: 0x7F060065
			public const int Bar = 2131099749;
			
			// aapt resource value: 0x7F060066
			public const int bg_rectangle_redframe = 2131099750;
			
			// aapt resource value: 0x7F060067
			public const int bg_rectangle_rounded = 2131099751;
			
			// aapt resource value: 0x7F060068
			public const int bg_rectangle_rounded_fullread = 2131099752;
			
			// aapt resource value: 0x7F060069
			public const int bg_rectangle_white_frame = 2131099753;
			
			// aapt resource value: 0x7F06006A
			public const int bg_rectangle_white_frame_empty_fill = 2131099754;
			
			// aapt resource value: 0x7F06006B
			public const int Black = 2131099755;
			
			// aapt resource value: 0x7F06006C
			public const int BlackBackground = 2131099756;
			
			// aapt resource value: 0x7F06006D
			public const int BlackLeftMenuBackground = 2131099757;
			
			// aapt resource value: 0x7F06006E
			public const int BlackRightMenuBackground = 2131099758;
			
			// aapt resource value: 0x7F06006F
			public const int Blue = 2131099759;
			
			// aapt resource value: 0x7F060070
			public const int calendar = 2131099760;
			
			// aapt resource value: 0x7F060071
			public const int calendarbg_green = 2131099761;
			
			// aapt resource value: 0x7F060072
			public const int calendarbg_orange = 2131099762;
			
			// aapt resource value: 0x7F060073
			public const int calendarbg_purple = 2131099763;
			
			// aapt resource value: 0x7F060074
			public const int calendarbg_red = 2131099764;
			
			// aapt resource value: 0x7F060075
			public const int CalendarItemBackground = 2131099765;
			
			// aapt resource value: 0x7F060076
			public const int CalendarItemToday = 2131099766;
			
			// aapt resource value: 0x7F060077
			public const int call = 2131099767;
			
			// aapt resource value: 0x7F060078
			public const int camera = 2131099768;
			
			// aapt resource value: 0x7F060079
			public const int cancel = 2131099769;
			
			// aapt resource value: 0x7F06007A
			public const int center_meltatia_logo = 2131099770;
			
			// aapt resource value: 0x7F06007B
			public const int checkbox = 2131099771;
			
			// aapt resource value: 0x7F06007C
			public const int checkbox_checked = 2131099772;
			
			// aapt resource value: 0x7F06007D
			public const int CheckboxSelector = 2131099773;
			
			// aapt resource value: 0x7F06007E
			public const int close = 2131099774;
			
			// aapt resource value: 0x7F06007F
			public const int common_full_open_on_phone = 2131099775;
			
			// aapt resource value: 0x7F060080
			public const int common_google_signin_btn_icon_dark = 2131099776;
			
			// aapt resource value: 0x7F060081
			public const int common_google_signin_btn_icon_dark_focused = 2131099777;
			
			// aapt resource value: 0x7F060082
			public const int common_google_signin_btn_icon_dark_normal = 2131099778;
			
			// aapt resource value: 0x7F060083
			public const int common_google_signin_btn_icon_dark_normal_background = 2131099779;
			
			// aapt resource value: 0x7F060084
			public const int common_google_signin_btn_icon_disabled = 2131099780;
			
			// aapt resource value: 0x7F060085
			public const int common_google_signin_btn_icon_light = 2131099781;
			
			// aapt resource value: 0x7F060086
			public const int common_google_signin_btn_icon_light_focused = 2131099782;
			
			// aapt resource value: 0x7F060087
			public const int common_google_signin_btn_icon_light_normal = 2131099783;
			
			// aapt resource value: 0x7F060088
			public const int common_google_signin_btn_icon_light_normal_background = 2131099784;
			
			// aapt resource value: 0x7F060089
			public const int common_google_signin_btn_text_dark = 2131099785;
			
			// aapt resource value: 0x7F06008A
			public const int common_google_signin_btn_text_dark_focused = 2131099786;
			
			// aapt resource value: 0x7F06008B
			public const int common_google_signin_btn_text_dark_normal = 2131099787;
			
			// aapt resource value: 0x7F06008C
			public const int common_google_signin_btn_text_dark_normal_background = 2131099788;
			
			// aapt resource value: 0x7F06008D
			public const int common_google_signin_btn_text_disabled = 2131099789;
			
			// aapt resource value: 0x7F06008E
			public const int common_google_signin_btn_text_light = 2131099790;
			
			// aapt resource value: 0x7F06008F
			public const int common_google_signin_btn_text_light_focused = 2131099791;
			
			// aapt resource value: 0x7F060090
			public const int common_google_signin_btn_text_light_normal = 2131099792;
			
			// aapt resource value: 0x7F060091
			public const int common_google_signin_btn_text_light_normal_background = 2131099793;
			
			// aapt resource value: 0x7F060092
			public const int connect = 2131099794;
			
			// aapt resource value: 0x7F060093
			public const int Czech = 2131099795;
			
			// aapt resource value: 0x7F060094
			public const int Dark = 2131099796;
			
			// aapt resource value: 0x7F060095
			public const int devicereg = 2131099797;
			
			// aapt resource value: 0x7F060096
			public const int devreglistitemselector = 2131099798;
			
			// aapt resource value: 0x7F060097
			public const int DisabledEditTextBackground = 2131099799;
			
			// aapt resource value: 0x7F060098
			public const int door = 2131099800;
			
			// aapt resource value: 0x7F060099
			public const int down = 2131099801;
			
			// aapt resource value: 0x7F06009A
			public const int earth = 2131099802;
			
			// aapt resource value: 0x7F06009B
			public const int edit = 2131099803;
			
			// aapt resource value: 0x7F06009C
			public const int EditTextBackground = 2131099804;
			
			// aapt resource value: 0x7F06009D
			public const int EditTextSelector = 2131099805;
			
			// aapt resource value: 0x7F06009E
			public const int eight = 2131099806;
			
			// aapt resource value: 0x7F06009F
			public const int EightBackground = 2131099807;
			
			// aapt resource value: 0x7F0600A0
			public const int EightLeftMenuBackground = 2131099808;
			
			// aapt resource value: 0x7F0600A1
			public const int EightRightMenuBackground = 2131099809;
			
			// aapt resource value: 0x7F0600A2
			public const int eleven = 2131099810;
			
			// aapt resource value: 0x7F0600A3
			public const int ElevenBackground = 2131099811;
			
			// aapt resource value: 0x7F0600A4
			public const int ElevenLeftMenuBackground = 2131099812;
			
			// aapt resource value: 0x7F0600A5
			public const int ElevenRightMenuBackground = 2131099813;
			
			// aapt resource value: 0x7F0600A6
			public const int Event = 2131099814;
			
			// aapt resource value: 0x7F0600A7
			public const int fiftteen = 2131099815;
			
			// aapt resource value: 0x7F0600A8
			public const int filter = 2131099816;
			
			// aapt resource value: 0x7F0600A9
			public const int five = 2131099817;
			
			// aapt resource value: 0x7F0600AA
			public const int FiveBackground = 2131099818;
			
			// aapt resource value: 0x7F0600AB
			public const int FiveLeftMenuBackground = 2131099819;
			
			// aapt resource value: 0x7F0600AC
			public const int FiveRightMenuBackground = 2131099820;
			
			// aapt resource value: 0x7F0600AD
			public const int FormBackground = 2131099821;
			
			// aapt resource value: 0x7F0600AE
			public const int four = 2131099822;
			
			// aapt resource value: 0x7F0600AF
			public const int FourBackground = 2131099823;
			
			// aapt resource value: 0x7F0600B0
			public const int FourLeftMenuBackground = 2131099824;
			
			// aapt resource value: 0x7F0600B1
			public const int FourRightMenuBackground = 2131099825;
			
			// aapt resource value: 0x7F0600B2
			public const int fourteen = 2131099826;
			
			// aapt resource value: 0x7F0600B3
			public const int Garage = 2131099827;
			
			// aapt resource value: 0x7F0600B4
			public const int gate = 2131099828;
			
			// aapt resource value: 0x7F0600B5
			public const int GateReg_Push = 2131099829;
			
			// aapt resource value: 0x7F0600B6
			public const int GateReg_Sms = 2131099830;
			
			// aapt resource value: 0x7F0600B7
			public const int Germany = 2131099831;
			
			// aapt resource value: 0x7F0600B8
			public const int Global = 2131099832;
			
			// aapt resource value: 0x7F0600B9
			public const int GlobalSecurityUsers = 2131099833;
			
			// aapt resource value: 0x7F0600BA
			public const int googleg_disabled_color_18 = 2131099834;
			
			// aapt resource value: 0x7F0600BB
			public const int googleg_standard_color_18 = 2131099835;
			
			// aapt resource value: 0x7F0600BC
			public const int Green = 2131099836;
			
			// aapt resource value: 0x7F0600BD
			public const int gyar = 2131099837;
			
			// aapt resource value: 0x7F0600BE
			public const int help = 2131099838;
			
			// aapt resource value: 0x7F0600BF
			public const int Holidays = 2131099839;
			
			// aapt resource value: 0x7F0600C0
			public const int Home = 2131099840;
			
			// aapt resource value: 0x7F0600C1
			public const int Hungary = 2131099841;
			
			// aapt resource value: 0x7F0600C2
			public const int Icon = 2131099842;
			
			// aapt resource value: 0x7F0600C3
			public const int imageview_selector = 2131099843;
			
			// aapt resource value: 0x7F0600C4
			public const int inactive = 2131099844;
			
			// aapt resource value: 0x7F0600C5
			public const int inactivehelp = 2131099845;
			
			// aapt resource value: 0x7F0600C6
			public const int Info = 2131099846;
			
			// aapt resource value: 0x7F0600C7
			public const int invers = 2131099847;
			
			// aapt resource value: 0x7F0600C8
			public const int kiskapu = 2131099848;
			
			// aapt resource value: 0x7F0600C9
			public const int left = 2131099849;
			
			// aapt resource value: 0x7F0600CA
			public const int LeftMenuBackground = 2131099850;
			
			// aapt resource value: 0x7F0600CB
			public const int listitemselector = 2131099851;
			
			// aapt resource value: 0x7F0600CC
			public const int @lock = 2131099852;
			
			// aapt resource value: 0x7F0600CD
			public const int login = 2131099853;
			
			// aapt resource value: 0x7F0600CE
			public const int MainScreen = 2131099854;
			
			// aapt resource value: 0x7F0600CF
			public const int Menu = 2131099855;
			
			// aapt resource value: 0x7F0600D0
			public const int menu_bg = 2131099856;
			
			// aapt resource value: 0x7F0600D1
			public const int MenuSettings = 2131099857;
			
			// aapt resource value: 0x7F0600D2
			public const int MeltatiaBackground = 2131099858;
			
			// aapt resource value: 0x7F0600D3
			public const int MeltatiaLeftMenuBackground = 2131099859;
			
			// aapt resource value: 0x7F0600D4
			public const int MeltatiaRightMenuBackground = 2131099860;
			
			// aapt resource value: 0x7F0600D5
			public const int my_progress_indeterminate = 2131099861;
			
			// aapt resource value: 0x7F0600D6
			public const int next = 2131099862;
			
			// aapt resource value: 0x7F0600D7
			public const int nine = 2131099863;
			
			// aapt resource value: 0x7F0600D8
			public const int NineBackground = 2131099864;
			
			// aapt resource value: 0x7F0600D9
			public const int NineLeftMenuBackground = 2131099865;
			
			// aapt resource value: 0x7F0600DA
			public const int NineRightMenuBackground = 2131099866;
			
			// aapt resource value: 0x7F0600DB
			public const int notification_action_background = 2131099867;
			
			// aapt resource value: 0x7F0600DC
			public const int notification_bg = 2131099868;
			
			// aapt resource value: 0x7F0600DD
			public const int notification_bg_low = 2131099869;
			
			// aapt resource value: 0x7F0600DE
			public const int notification_bg_low_normal = 2131099870;
			
			// aapt resource value: 0x7F0600DF
			public const int notification_bg_low_pressed = 2131099871;
			
			// aapt resource value: 0x7F0600E0
			public const int notification_bg_normal = 2131099872;
			
			// aapt resource value: 0x7F0600E1
			public const int notification_bg_normal_pressed = 2131099873;
			
			// aapt resource value: 0x7F0600E2
			public const int notification_icon_background = 2131099874;
			
			// aapt resource value: 0x7F0600E3
			public const int notification_template_icon_bg = 2131099875;
			
			// aapt resource value: 0x7F0600E4
			public const int notification_template_icon_low_bg = 2131099876;
			
			// aapt resource value: 0x7F0600E5
			public const int notification_tile_bg = 2131099877;
			
			// aapt resource value: 0x7F0600E6
			public const int notify_panel_notification_icon_bg = 2131099878;
			
			// aapt resource value: 0x7F0600E7
			public const int one = 2131099879;
			
			// aapt resource value: 0x7F0600E8
			public const int OneBackground = 2131099880;
			
			// aapt resource value: 0x7F0600E9
			public const int OneLeftMenuBackground = 2131099881;
			
			// aapt resource value: 0x7F0600EA
			public const int OneRightMenuBackground = 2131099882;
			
			// aapt resource value: 0x7F0600EB
			public const int onvifmenu = 2131099883;
			
			// aapt resource value: 0x7F0600EC
			public const int open = 2131099884;
			
			// aapt resource value: 0x7F0600ED
			public const int open_closed = 2131099885;
			
			// aapt resource value: 0x7F0600EE
			public const int open_open = 2131099886;
			
			// aapt resource value: 0x7F0600EF
			public const int Orange = 2131099887;
			
			// aapt resource value: 0x7F0600F0
			public const int OrangeBackground = 2131099888;
			
			// aapt resource value: 0x7F0600F1
			public const int OrangeLeftMenuBackground = 2131099889;
			
			// aapt resource value: 0x7F0600F2
			public const int OrangeRightMenuBackground = 2131099890;
			
			// aapt resource value: 0x7F0600F3
			public const int picture = 2131099891;
			
			// aapt resource value: 0x7F0600F4
			public const int power00 = 2131099892;
			
			// aapt resource value: 0x7F0600F5
			public const int power001 = 2131099893;
			
			// aapt resource value: 0x7F0600F6
			public const int power002 = 2131099894;
			
			// aapt resource value: 0x7F0600F7
			public const int power003 = 2131099895;
			
			// aapt resource value: 0x7F0600F8
			public const int power004 = 2131099896;
			
			// aapt resource value: 0x7F0600F9
			public const int power005 = 2131099897;
			
			// aapt resource value: 0x7F0600FA
			public const int Purple = 2131099898;
			
			// aapt resource value: 0x7F0600FB
			public const int PurpleBackground = 2131099899;
			
			// aapt resource value: 0x7F0600FC
			public const int PurpleLeftMenuBackground = 2131099900;
			
			// aapt resource value: 0x7F0600FD
			public const int PurpleRightMenuBackground = 2131099901;
			
			// aapt resource value: 0x7F0600FE
			public const int qr = 2131099902;
			
			// aapt resource value: 0x7F0600FF
			public const int qrcode = 2131099903;
			
			// aapt resource value: 0x7F060100
			public const int radiobutton_checked = 2131099904;
			
			// aapt resource value: 0x7F060101
			public const int radiobutton_disabled = 2131099905;
			
			// aapt resource value: 0x7F060102
			public const int radiobutton_selector = 2131099906;
			
			// aapt resource value: 0x7F060103
			public const int radiobutton_unchecked = 2131099907;
			
			// aapt resource value: 0x7F060104
			public const int Red = 2131099908;
			
			// aapt resource value: 0x7F060105
			public const int RedBackground = 2131099909;
			
			// aapt resource value: 0x7F060106
			public const int RedLeftMenuBackground = 2131099910;
			
			// aapt resource value: 0x7F060107
			public const int RedRightMenuBackground = 2131099911;
			
			// aapt resource value: 0x7F060108
			public const int refresh = 2131099912;
			
			// aapt resource value: 0x7F060109
			public const int right = 2131099913;
			
			// aapt resource value: 0x7F06010A
			public const int RightMenuBackground = 2131099914;
			
			// aapt resource value: 0x7F06010B
			public const int road = 2131099915;
			
			// aapt resource value: 0x7F06010C
			public const int Rule_User = 2131099916;
			
			// aapt resource value: 0x7F06010D
			public const int sabotage = 2131099917;
			
			// aapt resource value: 0x7F06010E
			public const int save = 2131099918;
			
			// aapt resource value: 0x7F06010F
			public const int Scheme = 2131099919;
			
			// aapt resource value: 0x7F060110
			public const int Schemes = 2131099920;
			
			// aapt resource value: 0x7F060111
			public const int send = 2131099921;
			
			// aapt resource value: 0x7F060112
			public const int settings = 2131099922;
			
			// aapt resource value: 0x7F060113
			public const int seven = 2131099923;
			
			// aapt resource value: 0x7F060114
			public const int SevenBackground = 2131099924;
			
			// aapt resource value: 0x7F060115
			public const int SevenLeftMenuBackground = 2131099925;
			
			// aapt resource value: 0x7F060116
			public const int SevenRightMenuBackground = 2131099926;
			
			// aapt resource value: 0x7F060117
			public const int shadow = 2131099927;
			
			// aapt resource value: 0x7F060118
			public const int signal_00 = 2131099928;
			
			// aapt resource value: 0x7F060119
			public const int signal_01 = 2131099929;
			
			// aapt resource value: 0x7F06011A
			public const int signal_02 = 2131099930;
			
			// aapt resource value: 0x7F06011B
			public const int signal_03 = 2131099931;
			
			// aapt resource value: 0x7F06011C
			public const int signal_04 = 2131099932;
			
			// aapt resource value: 0x7F06011D
			public const int six = 2131099933;
			
			// aapt resource value: 0x7F06011E
			public const int SixBackground = 2131099934;
			
			// aapt resource value: 0x7F06011F
			public const int SixLeftMenuBackground = 2131099935;
			
			// aapt resource value: 0x7F060120
			public const int SixRightMenuBackground = 2131099936;
			
			// aapt resource value: 0x7F060121
			public const int sixteen = 2131099937;
			
			// aapt resource value: 0x7F060122
			public const int sms = 2131099938;
			
			// aapt resource value: 0x7F060123
			public const int smsbubbles = 2131099939;
			
			// aapt resource value: 0x7F060124
			public const int SpecificRuleAccept = 2131099940;
			
			// aapt resource value: 0x7F060125
			public const int SpecificRuleDenied = 2131099941;
			
			// aapt resource value: 0x7F060126
			public const int SpecificRuleNone = 2131099942;
			
			// aapt resource value: 0x7F060127
			public const int splash = 2131099943;
			
			// aapt resource value: 0x7F060128
			public const int Status = 2131099944;
			
			// aapt resource value: 0x7F060129
			public const int SuperAdmin = 2131099945;
			
			// aapt resource value: 0x7F06012A
			public const int Sweden = 2131099946;
			
			// aapt resource value: 0x7F06012B
			public const int tell_hu = 2131099947;
			
			// aapt resource value: 0x7F06012C
			public const int tell_progressbar = 2131099948;
			
			// aapt resource value: 0x7F06012D
			public const int ten = 2131099949;
			
			// aapt resource value: 0x7F06012E
			public const int TenBackground = 2131099950;
			
			// aapt resource value: 0x7F06012F
			public const int TenLeftMenuBackground = 2131099951;
			
			// aapt resource value: 0x7F060130
			public const int TenRightMenuBackground = 2131099952;
			
			// aapt resource value: 0x7F060131
			public const int thirteen = 2131099953;
			
			// aapt resource value: 0x7F060132
			public const int three = 2131099954;
			
			// aapt resource value: 0x7F060133
			public const int ThreeBackground = 2131099955;
			
			// aapt resource value: 0x7F060134
			public const int ThreeLeftMenuBackground = 2131099956;
			
			// aapt resource value: 0x7F060135
			public const int ThreeRightMenuBackground = 2131099957;
			
			// aapt resource value: 0x7F060136
			public const int TimerControl = 2131099958;
			
			// aapt resource value: 0x7F060137
			public const int tooltip_frame_dark = 2131099959;
			
			// aapt resource value: 0x7F060138
			public const int tooltip_frame_light = 2131099960;
			
			// aapt resource value: 0x7F060139
			public const int transicon = 2131099961;
			
			// aapt resource value: 0x7F06013A
			public const int transicon2 = 2131099962;
			
			// aapt resource value: 0x7F06013B
			public const int trash = 2131099963;
			
			// aapt resource value: 0x7F06013C
			public const int Turquoise = 2131099964;
			
			// aapt resource value: 0x7F06013D
			public const int twelve = 2131099965;
			
			// aapt resource value: 0x7F06013E
			public const int TwelveBackground = 2131099966;
			
			// aapt resource value: 0x7F06013F
			public const int TwelveLeftMenuBackground = 2131099967;
			
			// aapt resource value: 0x7F060140
			public const int TwelveRightMenuBackground = 2131099968;
			
			// aapt resource value: 0x7F060141
			public const int two = 2131099969;
			
			// aapt resource value: 0x7F060142
			public const int TwoBackground = 2131099970;
			
			// aapt resource value: 0x7F060143
			public const int TwoLeftMenuBackground = 2131099971;
			
			// aapt resource value: 0x7F060144
			public const int TwoRightMenuBackground = 2131099972;
			
			// aapt resource value: 0x7F060145
			public const int UnitedKingdom = 2131099973;
			
			// aapt resource value: 0x7F060146
			public const int up = 2131099974;
			
			// aapt resource value: 0x7F060147
			public const int User = 2131099975;
			
			// aapt resource value: 0x7F060148
			public const int UserCall = 2131099976;
			
			// aapt resource value: 0x7F060149
			public const int Users = 2131099977;
			
			// aapt resource value: 0x7F06014A
			public const int validate = 2131099978;
			
			// aapt resource value: 0x7F06014B
			public const int White = 2131099979;
			
			// aapt resource value: 0x7F06014C
			public const int WhiteBackground = 2131099980;
			
			// aapt resource value: 0x7F06014D
			public const int WhiteLeftMenuBackground = 2131099981;
			
			// aapt resource value: 0x7F06014E
			public const int WhiteRightMenuBackground = 2131099982;
			
			// aapt resource value: 0x7F06014F
			public const int widget_biggate = 2131099983;
			
			// aapt resource value: 0x7F060150
			public const int widget_littlegate = 2131099984;
			
			// aapt resource value: 0x7F060151
			public const int Work = 2131099985;
			
			// aapt resource value: 0x7F060152
			public const int Yellow = 2131099986;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
			
			// aapt resource value: 0x7F060153
			public const int ActiveSquareIcon = 2131099987;
			
			// aapt resource value: 0x7F060154
			public const int BlacBackgroundChanged = 2131099988;
			
			// aapt resource value: 0x7F060155
			public const int BlackCalendarBackground = 2131099989;
			
			// aapt resource value: 0x7F060156
			public const int BlackChangedBackground = 2131099990;
			
			// aapt resource value: 0x7F060157
			public const int BlackGradientChangedBackground = 2131099991;
			
			// aapt resource value: 0x7F060158
			public const int DarkBackground = 2131099992;
			
			// aapt resource value: 0x7F060159
			public const int DarkCalendarBackground = 2131099993;
			
			// aapt resource value: 0x7F06015A
			public const int DarkChangedBackground = 2131099994;
			
			// aapt resource value: 0x7F06015B
			public const int DarkGrayChangedBackground = 2131099995;
			
			// aapt resource value: 0x7F06015C
			public const int DarkLeftMenuBackground = 2131099996;
			
			// aapt resource value: 0x7F06015D
			public const int DarkRightMenuBackground = 2131099997;
			
			// aapt resource value: 0x7F06015E
			public const int GrayChangedBackground = 2131099998;
			
			// aapt resource value: 0x7F06015F
			public const int GreenBackground = 2131099999;
			
			// aapt resource value: 0x7F060160
			public const int GreenCalendarBackground = 2131100000;
			
			// aapt resource value: 0x7F060161
			public const int GreenChangedBackground = 2131100001;
			
			// aapt resource value: 0x7F060162
			public const int GreenGradientChangedBackground = 2131100002;
			
			// aapt resource value: 0x7F060163
			public const int GreenLeftMenuBackground = 2131100003;
			
			// aapt resource value: 0x7F060164
			public const int GreenRightMenuBackground = 2131100004;
			
			// aapt resource value: 0x7F060165
			public const int InactiveSquareIcon = 2131100005;
			
			// aapt resource value: 0x7F060166
			public const int LockOpen = 2131100006;
			
			// aapt resource value: 0x7F060167
			public const int WhiteCalendarBackground = 2131100007;
			
			// aapt resource value: 0x7F060168
			public const int WhiteChangedBackground = 2131100008;
			
			// aapt resource value: 0x7F060169
			public const int WhiteGradientChangedBackground = 2131100009;
			
			// aapt resource value: 0x7F06016A
			public const int alarm = 2131100010;
			
			// aapt resource value: 0x7F06016B
			public const int background_blue_action_item = 2131100011;
			
			// aapt resource value: 0x7F06016C
			public const int black = 2131100012;
			
			// aapt resource value: 0x7F06016D
			public const int blue_wallpaper = 2131100013;
			
			// aapt resource value: 0x7F06016E
			public const int calendar_selectable = 2131100014;
			
			// aapt resource value: 0x7F06016F
			public const int calendar_today = 2131100015;
			
			// aapt resource value: 0x7F060170
			public const int default_wallpaper = 2131100016;
			
			// aapt resource value: 0x7F060171
			public const int drawer_cz = 2131100017;
			
			// aapt resource value: 0x7F060172
			public const int drawer_eng = 2131100018;
			
			// aapt resource value: 0x7F060173
			public const int drawer_hu = 2131100019;
			
			// aapt resource value: 0x7F060174
			public const int drawer_pl = 2131100020;
			
			// aapt resource value: 0x7F060175
			public const int drawer_sk = 2131100021;
			
			// aapt resource value: 0x7F060176
			public const int eyeOff = 2131100022;
			
			// aapt resource value: 0x7F060177
			public const int eyeOn = 2131100023;
			
			// aapt resource value: 0x7F060178
			public const int eyeTamper = 2131100024;
			
			// aapt resource value: 0x7F060179
			public const int gate_item_default = 2131100025;
			
			// aapt resource value: 0x7F06017A
			public const int globe_grey600_24dp = 2131100026;
			
			// aapt resource value: 0x7F06017B
			public const int hg_close = 2131100027;
			
			// aapt resource value: 0x7F06017C
			public const int hg_open = 2131100028;
			
			// aapt resource value: 0x7F06017D
			public const int house = 2131100029;
			
			// aapt resource value: 0x7F06017E
			public const int ic_block = 2131100030;
			
			// aapt resource value: 0x7F06017F
			public const int ic_error = 2131100031;
			
			// aapt resource value: 0x7F060180
			public const int ic_event_history = 2131100032;
			
			// aapt resource value: 0x7F060181
			public const int ic_exit_app = 2131100033;
			
			// aapt resource value: 0x7F060182
			public const int ic_gate = 2131100034;
			
			// aapt resource value: 0x7F060183
			public const int ic_gate_reg_12v = 2131100035;
			
			// aapt resource value: 0x7F060184
			public const int ic_gate_reg_24v = 2131100036;
			
			// aapt resource value: 0x7F060185
			public const int ic_information = 2131100037;
			
			// aapt resource value: 0x7F060186
			public const int ic_mobile_screen_share = 2131100038;
			
			// aapt resource value: 0x7F060187
			public const int ic_palette = 2131100039;
			
			// aapt resource value: 0x7F060188
			public const int ic_password = 2131100040;
			
			// aapt resource value: 0x7F060189
			public const int ic_password_24dp = 2131100041;
			
			// aapt resource value: 0x7F06018A
			public const int ic_person = 2131100042;
			
			// aapt resource value: 0x7F06018B
			public const int ic_settings = 2131100043;
			
			// aapt resource value: 0x7F06018C
			public const int ic_sign_in_account = 2131100044;
			
			// aapt resource value: 0x7F06018D
			public const int ic_sign_out = 2131100045;
			
			// aapt resource value: 0x7F06018E
			public const int ic_tv = 2131100046;
			
			// aapt resource value: 0x7F06018F
			public const int layout_background_black = 2131100047;
			
			// aapt resource value: 0x7F060190
			public const int layout_background_red = 2131100048;
			
			// aapt resource value: 0x7F060191
			public const int layout_background_standart = 2131100049;
			
			// aapt resource value: 0x7F060192
			public const int layout_background_teal = 2131100050;
			
			// aapt resource value: 0x7F060193
			public const int listview_selector_green = 2131100051;
			
			// aapt resource value: 0x7F060194
			public const int lock_open = 2131100052;
			
			// aapt resource value: 0x7F060195
			public const int lock_plus = 2131100053;
			
			// aapt resource value: 0x7F060196
			public const int notification_white_24dp = 2131100054;
			
			// aapt resource value: 0x7F060197
			public const int power_0 = 2131100055;
			
			// aapt resource value: 0x7F060198
			public const int power_1 = 2131100056;
			
			// aapt resource value: 0x7F060199
			public const int power_2 = 2131100057;
			
			// aapt resource value: 0x7F06019A
			public const int power_3 = 2131100058;
			
			// aapt resource value: 0x7F06019B
			public const int power_4 = 2131100059;
			
			// aapt resource value: 0x7F06019C
			public const int power_5 = 2131100060;
			
			// aapt resource value: 0x7F06019D
			public const int red = 2131100061;
			
			// aapt resource value: 0x7F06019E
			public const int selected_item_background = 2131100062;
			
			// aapt resource value: 0x7F06019F
			public const int signalStrengthGsmGrey1 = 2131100063;
			
			// aapt resource value: 0x7F0601A0
			public const int signalStrengthGsmGrey2 = 2131100064;
			
			// aapt resource value: 0x7F0601A1
			public const int signalStrengthGsmGrey3 = 2131100065;
			
			// aapt resource value: 0x7F0601A2
			public const int signalStrengthGsmGrey4 = 2131100066;
			
			// aapt resource value: 0x7F0601A3
			public const int signalStrengthGsmGrey5 = 2131100067;
			
			// aapt resource value: 0x7F0601A4
			public const int standart = 2131100068;
			
			// aapt resource value: 0x7F0601A5
			public const int support_layout_design_black = 2131100069;
			
			// aapt resource value: 0x7F0601A6
			public const int support_layout_design_red = 2131100070;
			
			// aapt resource value: 0x7F0601A7
			public const int support_layout_design_standard = 2131100071;
			
			// aapt resource value: 0x7F0601A8
			public const int support_layout_design_teal = 2131100072;
			
			// aapt resource value: 0x7F0601A9
			public const int support_layout_right_design_black = 2131100073;
			
			// aapt resource value: 0x7F0601AA
			public const int support_layout_right_design_red = 2131100074;
			
			// aapt resource value: 0x7F0601AB
			public const int support_layout_right_design_standard = 2131100075;
			
			// aapt resource value: 0x7F0601AC
			public const int support_layout_right_design_teal = 2131100076;
			
			// aapt resource value: 0x7F0601AD
			public const int teal = 2131100077;
			
			// aapt resource value: 0x7F0601AE
			public const int background_green_round_action_view = 2131100078;
			
			// aapt resource value: 0x7F0601AF
			public const int background_red_round_action_view = 2131100079;
			
			// aapt resource value: 0x7F0601B0
			public const int input_sabotage = 2131100080;
		}
		
		public partial class Id
		{
			
			// aapt resource value: 0x7F070008
			public const int action0 = 2131165192;
			
			// aapt resource value: 0x7F07001A
			public const int actions = 2131165210;
			
			// aapt resource value: 0x7F070009
			public const int action_bar = 2131165193;
			
			// aapt resource value: 0x7F07000A
			public const int action_bar_activity_content = 2131165194;
			
			// aapt resource value: 0x7F07000B
			public const int action_bar_container = 2131165195;
			
			// aapt resource value: 0x7F07000C
			public const int action_bar_root = 2131165196;
			
			// aapt resource value: 0x7F07000D
			public const int action_bar_spinner = 2131165197;
			
			// aapt resource value: 0x7F07000E
			public const int action_bar_subtitle = 2131165198;
			
			// aapt resource value: 0x7F07000F
			public const int action_bar_title = 2131165199;
			
			// aapt resource value: 0x7F070010
			public const int action_container = 2131165200;
			
			// aapt resource value: 0x7F070011
			public const int action_context_bar = 2131165201;
			
			// aapt resource value: 0x7F070012
			public const int action_divider = 2131165202;
			
			// aapt resource value: 0x7F070013
			public const int action_image = 2131165203;
			
			// aapt resource value: 0x7F070014
			public const int action_menu_divider = 2131165204;
			
			// aapt resource value: 0x7F070015
			public const int action_menu_presenter = 2131165205;
			
			// aapt resource value: 0x7F070016
			public const int action_mode_bar = 2131165206;
			
			// aapt resource value: 0x7F070017
			public const int action_mode_bar_stub = 2131165207;
			
			// aapt resource value: 0x7F070018
			public const int action_mode_close_button = 2131165208;
			
			// aapt resource value: 0x7F070019
			public const int action_text = 2131165209;
			
			// aapt resource value: 0x7F07001B
			public const int activity_chooser_view_content = 2131165211;
			
			// aapt resource value: 0x7F07001C
			public const int add = 2131165212;
			
			// aapt resource value: 0x7F07001D
			public const int adjust_height = 2131165213;
			
			// aapt resource value: 0x7F07001E
			public const int adjust_width = 2131165214;
			
			// aapt resource value: 0x7F07001F
			public const int alertTitle = 2131165215;
			
			// aapt resource value: 0x7F070020
			public const int all = 2131165216;
			
			// aapt resource value: 0x7F070000
			public const int ALT = 2131165184;
			
			// aapt resource value: 0x7F070021
			public const int always = 2131165217;
			
			// aapt resource value: 0x7F070022
			public const int appIdTextView = 2131165218;
			
			// aapt resource value: 0x7F070023
			public const int appVersionTextView = 2131165219;
			
			// aapt resource value: 0x7F070024
			public const int async = 2131165220;
			
			// aapt resource value: 0x7F070025
			public const int auto = 2131165221;
			
			// aapt resource value: 0x7F070026
			public const int beginning = 2131165222;
			
			// aapt resource value: 0x7F070027
			public const int bigGateOpenBtn = 2131165223;
			
			// aapt resource value: 0x7F070028
			public const int blocking = 2131165224;
			
			// aapt resource value: 0x7F070029
			public const int bottom = 2131165225;
			
			// aapt resource value: 0x7F07002A
			public const int buttonPanel = 2131165226;
			
			// aapt resource value: 0x7F07002B
			public const int button_delete = 2131165227;
			
			// aapt resource value: 0x7F07002C
			public const int button_edit = 2131165228;
			
			// aapt resource value: 0x7F07002D
			public const int button_new = 2131165229;
			
			// aapt resource value: 0x7F07002E
			public const int button_restart = 2131165230;
			
			// aapt resource value: 0x7F07002F
			public const int buttons = 2131165231;
			
			// aapt resource value: 0x7F070030
			public const int buttonsLayout = 2131165232;
			
			// aapt resource value: 0x7F070031
			public const int buttonsLayoutMain = 2131165233;
			
			// aapt resource value: 0x7F070032
			public const int calendarListView = 2131165234;
			
			// aapt resource value: 0x7F070033
			public const int calendarView = 2131165235;
			
			// aapt resource value: 0x7F070034
			public const int cameraAuthUserName = 2131165236;
			
			// aapt resource value: 0x7F070035
			public const int cameraAuthUserPwd = 2131165237;
			
			// aapt resource value: 0x7F070036
			public const int camerasLayout = 2131165238;
			
			// aapt resource value: 0x7F070037
			public const int cancelButton = 2131165239;
			
			// aapt resource value: 0x7F070038
			public const int cancel_action = 2131165240;
			
			// aapt resource value: 0x7F070039
			public const int center = 2131165241;
			
			// aapt resource value: 0x7F07003A
			public const int center_horizontal = 2131165242;
			
			// aapt resource value: 0x7F07003B
			public const int center_vertical = 2131165243;
			
			// aapt resource value: 0x7F07003C
			public const int checkbox = 2131165244;
			
			// aapt resource value: 0x7F07003D
			public const int chronometer = 2131165245;
			
			// aapt resource value: 0x7F07003E
			public const int clip_horizontal = 2131165246;
			
			// aapt resource value: 0x7F07003F
			public const int clip_vertical = 2131165247;
			
			// aapt resource value: 0x7F070040
			public const int closeButton = 2131165248;
			
			// aapt resource value: 0x7F070041
			public const int collapseActionView = 2131165249;
			
			// aapt resource value: 0x7F070042
			public const int content = 2131165250;
			
			// aapt resource value: 0x7F070043
			public const int contentFrame = 2131165251;
			
			// aapt resource value: 0x7F070044
			public const int contentPanel = 2131165252;
			
			// aapt resource value: 0x7F070001
			public const int CTRL = 2131165185;
			
			// aapt resource value: 0x7F070045
			public const int custom = 2131165253;
			
			// aapt resource value: 0x7F070046
			public const int customPanel = 2131165254;
			
			// aapt resource value: 0x7F070047
			public const int custom_toast_layout_id = 2131165255;
			
			// aapt resource value: 0x7F070048
			public const int dark = 2131165256;
			
			// aapt resource value: 0x7F070049
			public const int dateButton = 2131165257;
			
			// aapt resource value: 0x7F07004A
			public const int dayNameTextView = 2131165258;
			
			// aapt resource value: 0x7F07004B
			public const int decor_content_parent = 2131165259;
			
			// aapt resource value: 0x7F07004C
			public const int default_activity_button = 2131165260;
			
			// aapt resource value: 0x7F07004D
			public const int descText = 2131165261;
			
			// aapt resource value: 0x7F07004E
			public const int description = 2131165262;
			
			// aapt resource value: 0x7F07004F
			public const int deviceRegDeleteBtn = 2131165263;
			
			// aapt resource value: 0x7F070050
			public const int deviceRegViewHelp = 2131165264;
			
			// aapt resource value: 0x7F070051
			public const int deviceRegistrationListView = 2131165265;
			
			// aapt resource value: 0x7F070052
			public const int devregListItem = 2131165266;
			
			// aapt resource value: 0x7F070053
			public const int disableHome = 2131165267;
			
			// aapt resource value: 0x7F070054
			public const int editEntrySchemeName = 2131165268;
			
			// aapt resource value: 0x7F070055
			public const int editTimerControl_list = 2131165269;
			
			// aapt resource value: 0x7F070056
			public const int editUserNameEditText = 2131165270;
			
			// aapt resource value: 0x7F070057
			public const int editUser_endDateButton = 2131165271;
			
			// aapt resource value: 0x7F070058
			public const int editUser_ruleSpinner = 2131165272;
			
			// aapt resource value: 0x7F070059
			public const int editUser_specifiedRuleSpinner = 2131165273;
			
			// aapt resource value: 0x7F07005A
			public const int editUser_startDateButton = 2131165274;
			
			// aapt resource value: 0x7F07005B
			public const int edit_query = 2131165275;
			
			// aapt resource value: 0x7F07005C
			public const int emaillinkTextView = 2131165276;
			
			// aapt resource value: 0x7F07005D
			public const int end = 2131165277;
			
			// aapt resource value: 0x7F07005E
			public const int endDateButton = 2131165278;
			
			// aapt resource value: 0x7F07005F
			public const int end_padder = 2131165279;
			
			// aapt resource value: 0x7F070060
			public const int entrySchemeList = 2131165280;
			
			// aapt resource value: 0x7F070061
			public const int eventLogListView = 2131165281;
			
			// aapt resource value: 0x7F070062
			public const int eventLogTypeSpinner = 2131165282;
			
			// aapt resource value: 0x7F070063
			public const int expand_activities_button = 2131165283;
			
			// aapt resource value: 0x7F070064
			public const int expanded_menu = 2131165284;
			
			// aapt resource value: 0x7F070065
			public const int fifthDay = 2131165285;
			
			// aapt resource value: 0x7F070066
			public const int fifthDayTextView = 2131165286;
			
			// aapt resource value: 0x7F070067
			public const int fill = 2131165287;
			
			// aapt resource value: 0x7F070068
			public const int fill_horizontal = 2131165288;
			
			// aapt resource value: 0x7F070069
			public const int fill_vertical = 2131165289;
			
			// aapt resource value: 0x7F07006A
			public const int filterPanelButton = 2131165290;
			
			// aapt resource value: 0x7F07006B
			public const int firstDay = 2131165291;
			
			// aapt resource value: 0x7F07006C
			public const int firstDayTextView = 2131165292;
			
			// aapt resource value: 0x7F07006D
			public const int footer = 2131165293;
			
			// aapt resource value: 0x7F07006E
			public const int forever = 2131165294;
			
			// aapt resource value: 0x7F07006F
			public const int formLayout = 2131165295;
			
			// aapt resource value: 0x7F070070
			public const int fourthDay = 2131165296;
			
			// aapt resource value: 0x7F070071
			public const int fourthDayTextView = 2131165297;
			
			// aapt resource value: 0x7F070072
			public const int fragmentHost = 2131165298;
			
			// aapt resource value: 0x7F070073
			public const int fullscreen = 2131165299;
			
			// aapt resource value: 0x7F070002
			public const int FUNCTION = 2131165186;
			
			// aapt resource value: 0x7F070077
			public const int gate_title = 2131165303;
			
			// aapt resource value: 0x7F070074
			public const int gateNameList = 2131165300;
			
			// aapt resource value: 0x7F070075
			public const int gateOpenRestrictionHelpBtn = 2131165301;
			
			// aapt resource value: 0x7F070076
			public const int gateRegViewHelpBtn = 2131165302;
			
			// aapt resource value: 0x7F070078
			public const int gatecontrolLayout = 2131165304;
			
			// aapt resource value: 0x7F070079
			public const int gatecontrolSpinner = 2131165305;
			
			// aapt resource value: 0x7F07007A
			public const int gatesLinearLayout = 2131165306;
			
			// aapt resource value: 0x7F07007B
			public const int globalRule_list = 2131165307;
			
			// aapt resource value: 0x7F07007C
			public const int gridview = 2131165308;
			
			// aapt resource value: 0x7F07007D
			public const int group_divider = 2131165309;
			
			// aapt resource value: 0x7F07007E
			public const int gsmLayout = 2131165310;
			
			// aapt resource value: 0x7F07007F
			public const int gsmValue = 2131165311;
			
			// aapt resource value: 0x7F070080
			public const int holidaysDownload = 2131165312;
			
			// aapt resource value: 0x7F070081
			public const int home = 2131165313;
			
			// aapt resource value: 0x7F070082
			public const int homeAsUp = 2131165314;
			
			// aapt resource value: 0x7F070083
			public const int icon = 2131165315;
			
			// aapt resource value: 0x7F070085
			public const int icon_element = 2131165317;
			
			// aapt resource value: 0x7F070084
			public const int iconImageView = 2131165316;
			
			// aapt resource value: 0x7F070086
			public const int icon_group = 2131165318;
			
			// aapt resource value: 0x7F070088
			public const int iconsViewCloseBtn = 2131165320;
			
			// aapt resource value: 0x7F070087
			public const int icon_only = 2131165319;
			
			// aapt resource value: 0x7F070089
			public const int ifRoom = 2131165321;
			
			// aapt resource value: 0x7F07008A
			public const int image = 2131165322;
			
			// aapt resource value: 0x7F07008B
			public const int imageView1 = 2131165323;
			
			// aapt resource value: 0x7F07008C
			public const int info = 2131165324;
			
			// aapt resource value: 0x7F07008D
			public const int inputLayout = 2131165325;
			
			// aapt resource value: 0x7F07008E
			public const int input_active = 2131165326;
			
			// aapt resource value: 0x7F07008F
			public const int input_list = 2131165327;
			
			// aapt resource value: 0x7F070090
			public const int input_name = 2131165328;
			
			// aapt resource value: 0x7F070091
			public const int inputlistelement_Layout = 2131165329;
			
			// aapt resource value: 0x7F070092
			public const int internetRegUserName = 2131165330;
			
			// aapt resource value: 0x7F070093
			public const int internetRegViewArrowDownPic = 2131165331;
			
			// aapt resource value: 0x7F070094
			public const int internetRegViewHelpAppidInfo = 2131165332;
			
			// aapt resource value: 0x7F070095
			public const int internetRegViewHelpBtn = 2131165333;
			
			// aapt resource value: 0x7F070096
			public const int internetRegViewHelpIpBtn = 2131165334;
			
			// aapt resource value: 0x7F070097
			public const int internetRegViewHelpPasswordEditText = 2131165335;
			
			// aapt resource value: 0x7F070098
			public const int internetRegViewHelpPortBtn = 2131165336;
			
			// aapt resource value: 0x7F070099
			public const int internetRegViewHelpSimidBtn = 2131165337;
			
			// aapt resource value: 0x7F07009A
			public const int internetRegViewHelpUserBtn = 2131165338;
			
			// aapt resource value: 0x7F07009B
			public const int internetRegViewHelpUserPhoneBtn = 2131165339;
			
			// aapt resource value: 0x7F07009C
			public const int italic = 2131165340;
			
			// aapt resource value: 0x7F07009D
			public const int languageSpinner = 2131165341;
			
			// aapt resource value: 0x7F07009E
			public const int left = 2131165342;
			
			// aapt resource value: 0x7F07009F
			public const int light = 2131165343;
			
			// aapt resource value: 0x7F0700A0
			public const int line1 = 2131165344;
			
			// aapt resource value: 0x7F0700A1
			public const int line3 = 2131165345;
			
			// aapt resource value: 0x7F0700A2
			public const int linearLayout1 = 2131165346;
			
			// aapt resource value: 0x7F0700A3
			public const int linearLayout_buttons = 2131165347;
			
			// aapt resource value: 0x7F0700A4
			public const int listItemLayout = 2131165348;
			
			// aapt resource value: 0x7F0700A5
			public const int listMode = 2131165349;
			
			// aapt resource value: 0x7F0700A6
			public const int list_item = 2131165350;
			
			// aapt resource value: 0x7F0700A7
			public const int littleGateOpenBtn = 2131165351;
			
			// aapt resource value: 0x7F0700A8
			public const int mainLayout = 2131165352;
			
			// aapt resource value: 0x7F0700A9
			public const int mainScreen = 2131165353;
			
			// aapt resource value: 0x7F0700AA
			public const int mainScrollView = 2131165354;
			
			// aapt resource value: 0x7F0700AB
			public const int mainTitleLayout = 2131165355;
			
			// aapt resource value: 0x7F0700AC
			public const int margin = 2131165356;
			
			// aapt resource value: 0x7F0700AD
			public const int media_actions = 2131165357;
			
			// aapt resource value: 0x7F0700AE
			public const int menuHeaderLayout = 2131165358;
			
			// aapt resource value: 0x7F0700AF
			public const int menuImageLayout = 2131165359;
			
			// aapt resource value: 0x7F0700B0
			public const int menuImageView = 2131165360;
			
			// aapt resource value: 0x7F0700B1
			public const int menuListView = 2131165361;
			
			// aapt resource value: 0x7F0700B2
			public const int menu_frame = 2131165362;
			
			// aapt resource value: 0x7F0700B3
			public const int menu_frame2 = 2131165363;
			
			// aapt resource value: 0x7F0700B4
			public const int menu_frame_two = 2131165364;
			
			// aapt resource value: 0x7F0700B5
			public const int message = 2131165365;
			
			// aapt resource value: 0x7F070003
			public const int META = 2131165187;
			
			// aapt resource value: 0x7F0700B6
			public const int middle = 2131165366;
			
			// aapt resource value: 0x7F0700B7
			public const int module_list = 2131165367;
			
			// aapt resource value: 0x7F0700B8
			public const int monthSpinner = 2131165368;
			
			// aapt resource value: 0x7F0700B9
			public const int monthTextView = 2131165369;
			
			// aapt resource value: 0x7F0700BA
			public const int multiply = 2131165370;
			
			// aapt resource value: 0x7F070004
			public const int MvvmCrossTagId = 2131165188;
			
			// aapt resource value: 0x7F070005
			public const int MvxBindingTagUnique = 2131165189;
			
			// aapt resource value: 0x7F0700BB
			public const int nameTextLayout = 2131165371;
			
			// aapt resource value: 0x7F0700BC
			public const int nameTextView = 2131165372;
			
			// aapt resource value: 0x7F0700BD
			public const int never = 2131165373;
			
			// aapt resource value: 0x7F0700BE
			public const int newBackgroundImage = 2131165374;
			
			// aapt resource value: 0x7F0700BF
			public const int newControlImage = 2131165375;
			
			// aapt resource value: 0x7F0700C0
			public const int newUserTextView = 2131165376;
			
			// aapt resource value: 0x7F0700C1
			public const int nextButton = 2131165377;
			
			// aapt resource value: 0x7F0700C2
			public const int nextTenEventLayout = 2131165378;
			
			// aapt resource value: 0x7F0700C3
			public const int none = 2131165379;
			
			// aapt resource value: 0x7F0700C4
			public const int normal = 2131165380;
			
			// aapt resource value: 0x7F0700C5
			public const int notification_background = 2131165381;
			
			// aapt resource value: 0x7F0700C6
			public const int notification_main_column = 2131165382;
			
			// aapt resource value: 0x7F0700C7
			public const int notification_main_column_container = 2131165383;
			
			// aapt resource value: 0x7F0700C8
			public const int okButton = 2131165384;
			
			// aapt resource value: 0x7F0700C9
			public const int outputLayout = 2131165385;
			
			// aapt resource value: 0x7F0700CA
			public const int output_list = 2131165386;
			
			// aapt resource value: 0x7F0700CB
			public const int outputlistelement_Layout = 2131165387;
			
			// aapt resource value: 0x7F0700CC
			public const int outputlistelement_name = 2131165388;
			
			// aapt resource value: 0x7F0700CD
			public const int outputlistelement_stateimage = 2131165389;
			
			// aapt resource value: 0x7F0700CE
			public const int outputlistelement_statetext = 2131165390;
			
			// aapt resource value: 0x7F0700CF
			public const int outputlistelement_switch = 2131165391;
			
			// aapt resource value: 0x7F0700D0
			public const int parentPanel = 2131165392;
			
			// aapt resource value: 0x7F0700D1
			public const int passwordTextContainerHeader = 2131165393;
			
			// aapt resource value: 0x7F0700D2
			public const int phoneNumberEditText = 2131165394;
			
			// aapt resource value: 0x7F0700D3
			public const int playerListView = 2131165395;
			
			// aapt resource value: 0x7F0700D4
			public const int playerView = 2131165396;
			
			// aapt resource value: 0x7F0700D5
			public const int powerLayout = 2131165397;
			
			// aapt resource value: 0x7F0700D6
			public const int powerValue = 2131165398;
			
			// aapt resource value: 0x7F0700D7
			public const int prevButton = 2131165399;
			
			// aapt resource value: 0x7F0700D8
			public const int progressTextView = 2131165400;
			
			// aapt resource value: 0x7F0700D9
			public const int progress_circular = 2131165401;
			
			// aapt resource value: 0x7F0700DA
			public const int progress_horizontal = 2131165402;
			
			// aapt resource value: 0x7F0700DB
			public const int qrCodeButton = 2131165403;
			
			// aapt resource value: 0x7F0700DC
			public const int radio = 2131165404;
			
			// aapt resource value: 0x7F0700DD
			public const int radioGroup = 2131165405;
			
			// aapt resource value: 0x7F0700DE
			public const int reload_page_btn = 2131165406;
			
			// aapt resource value: 0x7F0700DF
			public const int responseTimeLayout = 2131165407;
			
			// aapt resource value: 0x7F0700E0
			public const int right = 2131165408;
			
			// aapt resource value: 0x7F0700E1
			public const int right_icon = 2131165409;
			
			// aapt resource value: 0x7F0700E2
			public const int right_side = 2131165410;
			
			// aapt resource value: 0x7F0700E3
			public const int saveButton = 2131165411;
			
			// aapt resource value: 0x7F0700E4
			public const int saveWidget = 2131165412;
			
			// aapt resource value: 0x7F0700E5
			public const int screen = 2131165413;
			
			// aapt resource value: 0x7F0700E6
			public const int scrollIndicatorDown = 2131165414;
			
			// aapt resource value: 0x7F0700E7
			public const int scrollIndicatorUp = 2131165415;
			
			// aapt resource value: 0x7F0700E8
			public const int scrollView = 2131165416;
			
			// aapt resource value: 0x7F0700E9
			public const int search_badge = 2131165417;
			
			// aapt resource value: 0x7F0700EA
			public const int search_bar = 2131165418;
			
			// aapt resource value: 0x7F0700EB
			public const int search_button = 2131165419;
			
			// aapt resource value: 0x7F0700EC
			public const int search_close_btn = 2131165420;
			
			// aapt resource value: 0x7F0700ED
			public const int search_edit_frame = 2131165421;
			
			// aapt resource value: 0x7F0700EE
			public const int search_go_btn = 2131165422;
			
			// aapt resource value: 0x7F0700EF
			public const int search_mag_icon = 2131165423;
			
			// aapt resource value: 0x7F0700F0
			public const int search_plate = 2131165424;
			
			// aapt resource value: 0x7F0700F1
			public const int search_src_text = 2131165425;
			
			// aapt resource value: 0x7F0700F2
			public const int search_voice_btn = 2131165426;
			
			// aapt resource value: 0x7F0700F3
			public const int secondDay = 2131165427;
			
			// aapt resource value: 0x7F0700F4
			public const int secondDayTextView = 2131165428;
			
			// aapt resource value: 0x7F0700F5
			public const int secondSpinner = 2131165429;
			
			// aapt resource value: 0x7F0700F6
			public const int securityListSpinner = 2131165430;
			
			// aapt resource value: 0x7F0700F7
			public const int select_dialog_listview = 2131165431;
			
			// aapt resource value: 0x7F0700F9
			public const int selected_view = 2131165433;
			
			// aapt resource value: 0x7F0700F8
			public const int selectedSchemeSpinner = 2131165432;
			
			// aapt resource value: 0x7F0700FA
			public const int sendButton = 2131165434;
			
			// aapt resource value: 0x7F0700FB
			public const int separatorImageView = 2131165435;
			
			// aapt resource value: 0x7F0700FC
			public const int settingsImageLayout = 2131165436;
			
			// aapt resource value: 0x7F0700FD
			public const int settingsImageView = 2131165437;
			
			// aapt resource value: 0x7F0700FE
			public const int settingssave = 2131165438;
			
			// aapt resource value: 0x7F0700FF
			public const int seventhDay = 2131165439;
			
			// aapt resource value: 0x7F070100
			public const int seventhDayTextView = 2131165440;
			
			// aapt resource value: 0x7F070006
			public const int SHIFT = 2131165190;
			
			// aapt resource value: 0x7F070101
			public const int shortcut = 2131165441;
			
			// aapt resource value: 0x7F070102
			public const int showCameraWebView = 2131165442;
			
			// aapt resource value: 0x7F070103
			public const int showCustom = 2131165443;
			
			// aapt resource value: 0x7F070104
			public const int showHome = 2131165444;
			
			// aapt resource value: 0x7F070105
			public const int showTitle = 2131165445;
			
			// aapt resource value: 0x7F070106
			public const int sixthDay = 2131165446;
			
			// aapt resource value: 0x7F070107
			public const int sixthDayTextView = 2131165447;
			
			// aapt resource value: 0x7F070108
			public const int slidingmenu = 2131165448;
			
			// aapt resource value: 0x7F070109
			public const int slidingmenumain = 2131165449;
			
			// aapt resource value: 0x7F07010A
			public const int spacer = 2131165450;
			
			// aapt resource value: 0x7F07010B
			public const int split_action_bar = 2131165451;
			
			// aapt resource value: 0x7F07010C
			public const int src_atop = 2131165452;
			
			// aapt resource value: 0x7F07010D
			public const int src_in = 2131165453;
			
			// aapt resource value: 0x7F07010E
			public const int src_over = 2131165454;
			
			// aapt resource value: 0x7F07010F
			public const int standard = 2131165455;
			
			// aapt resource value: 0x7F070110
			public const int start = 2131165456;
			
			// aapt resource value: 0x7F070111
			public const int startDateButton = 2131165457;
			
			// aapt resource value: 0x7F070112
			public const int stateImageView_InputElement = 2131165458;
			
			// aapt resource value: 0x7F070113
			public const int stateLayout_inputElement = 2131165459;
			
			// aapt resource value: 0x7F070114
			public const int stateLayout_outputElement = 2131165460;
			
			// aapt resource value: 0x7F070115
			public const int statusInfoesLayout = 2131165461;
			
			// aapt resource value: 0x7F070116
			public const int statusScrollView = 2131165462;
			
			// aapt resource value: 0x7F070117
			public const int status_bar_latest_event_content = 2131165463;
			
			// aapt resource value: 0x7F070118
			public const int submenuarrow = 2131165464;
			
			// aapt resource value: 0x7F070119
			public const int submit_area = 2131165465;
			
			// aapt resource value: 0x7F07011A
			public const int swipeContainer = 2131165466;
			
			// aapt resource value: 0x7F070007
			public const int SYM = 2131165191;
			
			// aapt resource value: 0x7F07011B
			public const int tabMode = 2131165467;
			
			// aapt resource value: 0x7F07011C
			public const int tag_transition_group = 2131165468;
			
			// aapt resource value: 0x7F07011D
			public const int tag_unhandled_key_event_manager = 2131165469;
			
			// aapt resource value: 0x7F07011E
			public const int tag_unhandled_key_listeners = 2131165470;
			
			// aapt resource value: 0x7F07011F
			public const int tcNameTextView = 2131165471;
			
			// aapt resource value: 0x7F070120
			public const int testTitle = 2131165472;
			
			// aapt resource value: 0x7F070121
			public const int text = 2131165473;
			
			// aapt resource value: 0x7F070122
			public const int text2 = 2131165474;
			
			// aapt resource value: 0x7F070123
			public const int textSpacerNoButtons = 2131165475;
			
			// aapt resource value: 0x7F070124
			public const int textSpacerNoTitle = 2131165476;
			
			// aapt resource value: 0x7F070125
			public const int themeSpinner = 2131165477;
			
			// aapt resource value: 0x7F070126
			public const int thirdDay = 2131165478;
			
			// aapt resource value: 0x7F070127
			public const int thirdDayTextView = 2131165479;
			
			// aapt resource value: 0x7F070128
			public const int time = 2131165480;
			
			// aapt resource value: 0x7F070129
			public const int timeButton = 2131165481;
			
			// aapt resource value: 0x7F07012A
			public const int timerControl_list = 2131165482;
			
			// aapt resource value: 0x7F07012B
			public const int timer_dayNameTextview = 2131165483;
			
			// aapt resource value: 0x7F07012C
			public const int timer_timeSpanTextView = 2131165484;
			
			// aapt resource value: 0x7F07012D
			public const int title = 2131165485;
			
			// aapt resource value: 0x7F07012E
			public const int titleDividerNoCustom = 2131165486;
			
			// aapt resource value: 0x7F07012F
			public const int titleFirst = 2131165487;
			
			// aapt resource value: 0x7F070130
			public const int titleLayout = 2131165488;
			
			// aapt resource value: 0x7F070131
			public const int titleSecond = 2131165489;
			
			// aapt resource value: 0x7F070132
			public const int title_template = 2131165490;
			
			// aapt resource value: 0x7F070133
			public const int toastMessageTextView = 2131165491;
			
			// aapt resource value: 0x7F070134
			public const int toastTitleTextView = 2131165492;
			
			// aapt resource value: 0x7F070135
			public const int top = 2131165493;
			
			// aapt resource value: 0x7F070136
			public const int topPanel = 2131165494;
			
			// aapt resource value: 0x7F070137
			public const int uniform = 2131165495;
			
			// aapt resource value: 0x7F070138
			public const int up = 2131165496;
			
			// aapt resource value: 0x7F070139
			public const int urlTitle = 2131165497;
			
			// aapt resource value: 0x7F07013A
			public const int useLogo = 2131165498;
			
			// aapt resource value: 0x7F07013B
			public const int userFilter_specifiedRuleSpinner = 2131165499;
			
			// aapt resource value: 0x7F07013D
			public const int user_list = 2131165501;
			
			// aapt resource value: 0x7F07013C
			public const int userItemListView = 2131165500;
			
			// aapt resource value: 0x7F07013E
			public const int usersFilterUserNameTextView = 2131165502;
			
			// aapt resource value: 0x7F07013F
			public const int videoCheckButton = 2131165503;
			
			// aapt resource value: 0x7F070140
			public const int weblinkTextView = 2131165504;
			
			// aapt resource value: 0x7F070141
			public const int wide = 2131165505;
			
			// aapt resource value: 0x7F070142
			public const int widget = 2131165506;
			
			// aapt resource value: 0x7F070143
			public const int withText = 2131165507;
			
			// aapt resource value: 0x7F070144
			public const int wrap_content = 2131165508;
			
			// aapt resource value: 0x7F070145
			public const int yearMonthTextView = 2131165509;
			
			// aapt resource value: 0x7F070146
			public const int yearNumberPicker = 2131165510;
			
			// aapt resource value: 0x7F070147
			public const int yearTextView = 2131165511;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
			
			// aapt resource value: 0x7F070148
			public const int ApplyModuleSettingsButton = 2131165512;
			
			// aapt resource value: 0x7F070149
			public const int CancelButton = 2131165513;
			
			// aapt resource value: 0x7F07014A
			public const int CloseButton = 2131165514;
			
			// aapt resource value: 0x7F07014B
			public const int ContactNumber = 2131165515;
			
			// aapt resource value: 0x7F07014C
			public const int DateOfStart = 2131165516;
			
			// aapt resource value: 0x7F07014D
			public const int DayNameTextView = 2131165517;
			
			// aapt resource value: 0x7F07014E
			public const int DescriptionTextView = 2131165518;
			
			// aapt resource value: 0x7F07014F
			public const int DeviceRegistrationListView = 2131165519;
			
			// aapt resource value: 0x7F070150
			public const int EditTextTitle = 2131165520;
			
			// aapt resource value: 0x7F070151
			public const int FromDateButton = 2131165521;
			
			// aapt resource value: 0x7F070152
			public const int GCListView = 2131165522;
			
			// aapt resource value: 0x7F070153
			public const int HolidaysFragment_Calendar = 2131165523;
			
			// aapt resource value: 0x7F070154
			public const int HolidaysFragment_ClearAction_Button = 2131165524;
			
			// aapt resource value: 0x7F070155
			public const int HolidaysFragment_SaveAction_Button = 2131165525;
			
			// aapt resource value: 0x7F070156
			public const int HolidaysFragment_Spinner = 2131165526;
			
			// aapt resource value: 0x7F070157
			public const int IconsGridView = 2131165527;
			
			// aapt resource value: 0x7F070158
			public const int InputActivityTextView = 2131165528;
			
			// aapt resource value: 0x7F070159
			public const int InputStatusImage = 2131165529;
			
			// aapt resource value: 0x7F07015A
			public const int InputTextView = 2131165530;
			
			// aapt resource value: 0x7F07015B
			public const int OutName = 2131165531;
			
			// aapt resource value: 0x7F07015C
			public const int OutState_Image = 2131165532;
			
			// aapt resource value: 0x7F07015D
			public const int OutState_Text = 2131165533;
			
			// aapt resource value: 0x7F07015E
			public const int PictureImageView = 2131165534;
			
			// aapt resource value: 0x7F07015F
			public const int RadioGroupRenderVideoPlayerView = 2131165535;
			
			// aapt resource value: 0x7F070160
			public const int RegDevButton = 2131165536;
			
			// aapt resource value: 0x7F070161
			public const int SaveButton = 2131165537;
			
			// aapt resource value: 0x7F070162
			public const int SecondSpinner = 2131165538;
			
			// aapt resource value: 0x7F070163
			public const int StatusFragment_InputsListView = 2131165539;
			
			// aapt resource value: 0x7F070164
			public const int StatusFragment_OutputsListView = 2131165540;
			
			// aapt resource value: 0x7F070165
			public const int StatusFragment_ReloadAction_Button = 2131165541;
			
			// aapt resource value: 0x7F070166
			public const int StatusFragment_RestartAction_Button = 2131165542;
			
			// aapt resource value: 0x7F070167
			public const int StatusFragment_Spinner = 2131165543;
			
			// aapt resource value: 0x7F070168
			public const int StatusFragment_SwipeContainer = 2131165544;
			
			// aapt resource value: 0x7F070169
			public const int SwitchButton = 2131165545;
			
			// aapt resource value: 0x7F07016A
			public const int TitleTextView = 2131165546;
			
			// aapt resource value: 0x7F07016B
			public const int ToDateButton = 2131165547;
			
			// aapt resource value: 0x7F07016C
			public const int ToastHeader = 2131165548;
			
			// aapt resource value: 0x7F07016D
			public const int ToastMessage = 2131165549;
			
			// aapt resource value: 0x7F07016E
			public const int TryButton = 2131165550;
			
			// aapt resource value: 0x7F07016F
			public const int VideoPlayerText = 2131165551;
			
			// aapt resource value: 0x7F070170
			public const int VideoTestButton = 2131165552;
			
			// aapt resource value: 0x7F070171
			public const int addOrDeleteRuleSpinner = 2131165553;
			
			// aapt resource value: 0x7F070172
			public const int addOrDeleteSpecifiedRuleSpinner = 2131165554;
			
			// aapt resource value: 0x7F070173
			public const int addOrDeleteUserTitle = 2131165555;
			
			// aapt resource value: 0x7F070174
			public const int button_layout = 2131165556;
			
			// aapt resource value: 0x7F070175
			public const int change_background_image = 2131165557;
			
			// aapt resource value: 0x7F070176
			public const int container = 2131165558;
			
			// aapt resource value: 0x7F070177
			public const int day1Monday = 2131165559;
			
			// aapt resource value: 0x7F070178
			public const int day2Tuesday = 2131165560;
			
			// aapt resource value: 0x7F070179
			public const int day3Wednesday = 2131165561;
			
			// aapt resource value: 0x7F07017A
			public const int day4Thursday = 2131165562;
			
			// aapt resource value: 0x7F07017B
			public const int day5Friday = 2131165563;
			
			// aapt resource value: 0x7F07017C
			public const int day6Saturday = 2131165564;
			
			// aapt resource value: 0x7F07017D
			public const int day7Sunday = 2131165565;
			
			// aapt resource value: 0x7F07017E
			public const int deleteButton = 2131165566;
			
			// aapt resource value: 0x7F07017F
			public const int dialog_progress_cancel_button = 2131165567;
			
			// aapt resource value: 0x7F070180
			public const int dialog_progress_text_view = 2131165568;
			
			// aapt resource value: 0x7F070181
			public const int doButton = 2131165569;
			
			// aapt resource value: 0x7F070182
			public const int editBtn = 2131165570;
			
			// aapt resource value: 0x7F070183
			public const int editButton = 2131165571;
			
			// aapt resource value: 0x7F070184
			public const int editGlobalFromDateButton = 2131165572;
			
			// aapt resource value: 0x7F070185
			public const int editGlobalSecuritySpinner = 2131165573;
			
			// aapt resource value: 0x7F070186
			public const int editGlobalUntilDateButton = 2131165574;
			
			// aapt resource value: 0x7F070187
			public const int edit_days_of_week_list = 2131165575;
			
			// aapt resource value: 0x7F070188
			public const int emailTextView = 2131165576;
			
			// aapt resource value: 0x7F070189
			public const int endDate_button = 2131165577;
			
			// aapt resource value: 0x7F07018A
			public const int eventLogTypesSpinner = 2131165578;
			
			// aapt resource value: 0x7F07018B
			public const int filter_button = 2131165579;
			
			// aapt resource value: 0x7F07018C
			public const int friday = 2131165580;
			
			// aapt resource value: 0x7F07018D
			public const int fromTimeButton = 2131165581;
			
			// aapt resource value: 0x7F07018E
			public const int gridView = 2131165582;
			
			// aapt resource value: 0x7F07018F
			public const int headerView = 2131165583;
			
			// aapt resource value: 0x7F070190
			public const int helpButton = 2131165584;
			
			// aapt resource value: 0x7F070191
			public const int iconElement = 2131165585;
			
			// aapt resource value: 0x7F070192
			public const int icon_button_image = 2131165586;
			
			// aapt resource value: 0x7F070193
			public const int iconsGridView = 2131165587;
			
			// aapt resource value: 0x7F070194
			public const int iconsViewClose = 2131165588;
			
			// aapt resource value: 0x7F070195
			public const int imageView = 2131165589;
			
			// aapt resource value: 0x7F070196
			public const int img_close = 2131165590;
			
			// aapt resource value: 0x7F070197
			public const int leftMainView = 2131165591;
			
			// aapt resource value: 0x7F070198
			public const int linearLayoutContainer = 2131165592;
			
			// aapt resource value: 0x7F070199
			public const int listView1 = 2131165593;
			
			// aapt resource value: 0x7F07019A
			public const int list_view = 2131165594;
			
			// aapt resource value: 0x7F07019B
			public const int list_view_sort = 2131165595;
			
			// aapt resource value: 0x7F07019C
			public const int media_player = 2131165596;
			
			// aapt resource value: 0x7F07019D
			public const int mediaplayer = 2131165597;
			
			// aapt resource value: 0x7F07019E
			public const int monday = 2131165598;
			
			// aapt resource value: 0x7F07019F
			public const int month = 2131165599;
			
			// aapt resource value: 0x7F0701A0
			public const int monthNumberPicker = 2131165600;
			
			// aapt resource value: 0x7F0701A1
			public const int newButton = 2131165601;
			
			// aapt resource value: 0x7F0701A2
			public const int next_month = 2131165602;
			
			// aapt resource value: 0x7F0701A3
			public const int next_pic_button = 2131165603;
			
			// aapt resource value: 0x7F0701A4
			public const int prev_month = 2131165604;
			
			// aapt resource value: 0x7F0701A5
			public const int pwd_edit = 2131165605;
			
			// aapt resource value: 0x7F0701A6
			public const int reg_button = 2131165606;
			
			// aapt resource value: 0x7F0701A7
			public const int rightMainView = 2131165607;
			
			// aapt resource value: 0x7F0701A8
			public const int ruleSpinner = 2131165608;
			
			// aapt resource value: 0x7F0701A9
			public const int saturday = 2131165609;
			
			// aapt resource value: 0x7F0701AA
			public const int schemeSpinner = 2131165610;
			
			// aapt resource value: 0x7F0701AB
			public const int selectText = 2131165611;
			
			// aapt resource value: 0x7F0701AC
			public const int shemaListView = 2131165612;
			
			// aapt resource value: 0x7F0701AD
			public const int specificRuleSpinner = 2131165613;
			
			// aapt resource value: 0x7F0701AE
			public const int spinner1 = 2131165614;
			
			// aapt resource value: 0x7F0701AF
			public const int spinner_log_type = 2131165615;
			
			// aapt resource value: 0x7F0701B0
			public const int spinner_security = 2131165616;
			
			// aapt resource value: 0x7F0701B1
			public const int startDate_button = 2131165617;
			
			// aapt resource value: 0x7F0701B2
			public const int sunday = 2131165618;
			
			// aapt resource value: 0x7F0701B3
			public const int thursday = 2131165619;
			
			// aapt resource value: 0x7F0701B4
			public const int toTimeButton = 2131165620;
			
			// aapt resource value: 0x7F0701B5
			public const int tuesday = 2131165621;
			
			// aapt resource value: 0x7F0701B6
			public const int tv_button_gate_name = 2131165622;
			
			// aapt resource value: 0x7F0701B7
			public const int userNameEdit = 2131165623;
			
			// aapt resource value: 0x7F0701B8
			public const int username_edit = 2131165624;
			
			// aapt resource value: 0x7F0701B9
			public const int webTextView = 2131165625;
			
			// aapt resource value: 0x7F0701BA
			public const int wednesday = 2131165626;
			
			// aapt resource value: 0x7F0701BB
			public const int year = 2131165627;
			
			// aapt resource value: 0x7F0701BC
			public const int yearMonth = 2131165628;
			
			// aapt resource value: 0x7F0701BF
			public const int ScanBarcodeButtonInternet = 2131165631;
			
			// aapt resource value: 0x7F0701C1
			public const int SimID = 2131165633;
			
			// aapt resource value: 0x7F0701CB
			public const int expButton = 2131165643;
			
			// aapt resource value: 0x7F0701CC
			public const int helpButton1 = 2131165644;
			
			// aapt resource value: 0x7F0701CD
			public const int helpButton2 = 2131165645;
			
			// aapt resource value: 0x7F0701CE
			public const int helpButton3 = 2131165646;
			
			// aapt resource value: 0x7F0701CF
			public const int helpButton4 = 2131165647;
			
			// aapt resource value: 0x7F0701D0
			public const int helpButton5 = 2131165648;
			
			// aapt resource value: 0x7F0701D1
			public const int helpButton6 = 2131165649;
			
			// aapt resource value: 0x7F0701D2
			public const int helpButton7 = 2131165650;
		}
		
		public partial class Integer
		{
			
			// aapt resource value: 0x7F080000
			public const int abc_config_activityDefaultDur = 2131230720;
			
			// aapt resource value: 0x7F080001
			public const int abc_config_activityShortDur = 2131230721;
			
			// aapt resource value: 0x7F080002
			public const int cancel_button_image_alpha = 2131230722;
			
			// aapt resource value: 0x7F080003
			public const int config_tooltipAnimTime = 2131230723;
			
			// aapt resource value: 0x7F080004
			public const int google_play_services_version = 2131230724;
			
			// aapt resource value: 0x7F080005
			public const int num_cols = 2131230725;
			
			// aapt resource value: 0x7F080006
			public const int status_bar_notification_info_maxnum = 2131230726;
		}
	}
}
#pragma warning restore 1591
