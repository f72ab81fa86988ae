namespace GateControl.Droid
{
	public partial class Resource
	{
		
		public partial class Styleable
		{
			
			static Styleable()
			{
				ActionBar = new int[] {
					2130837560,
					2130837561,
					2130837562,
					2130837604,
					2130837605,
					2130837606,
					2130837607,
					2130837608,
					2130837609,
					2130837613,
					2130837619,
					2130837620,
					2130837631,
					2130837649,
					2130837650,
					2130837651,
					2130837652,
					2130837653,
					2130837660,
					2130837663,
					2130837685,
					2130837693,
					2130837704,
					2130837707,
					2130837708,
					2130837740,
					2130837743,
					2130837770,
					2130837779};
				
				ActionBarLayout = new int[] {
					16842931};
				
				ActionMenuItemView = new int[] {
					16843071};
				
				ActionMenuView = new int[] {
					-1};
				
				ActionMode = new int[] {
					2130837560,
					2130837561,
					2130837587,
					2130837649,
					2130837743,
					2130837779};
				
				ActivityChooserView = new int[] {
					2130837632,
					2130837661};
				
				AlertDialog = new int[] {
					16842994,
					2130837576,
					2130837577,
					2130837676,
					2130837677,
					2130837690,
					2130837729,
					2130837730};
				
				AnimatedStateListDrawableCompat = new int[] {
					16843036,
					16843156,
					16843157,
					16843158,
					16843532,
					16843533};
				
				AnimatedStateListDrawableItem = new int[] {
					16842960,
					16843161};
				
				AnimatedStateListDrawableTransition = new int[] {
					16843161,
					16843849,
					16843850,
					16843851};
				
				AppCompatImageView = new int[] {
					16843033,
					2130837735,
					2130837768,
					2130837769};
				
				AppCompatSeekBar = new int[] {
					16843074,
					2130837765,
					2130837766,
					2130837767};
				
				AppCompatTextHelper = new int[] {
					16842804,
					16843117,
					16843118,
					16843119,
					16843120,
					16843666,
					16843667};
				
				AppCompatTextView = new int[] {
					16842804,
					2130837555,
					2130837556,
					2130837557,
					2130837558,
					2130837559,
					2130837635,
					2130837637,
					2130837665,
					2130837673,
					2130837749};
				
				AppCompatTheme = new int[] {
					16842839,
					16842926,
					2130837511,
					2130837512,
					2130837513,
					2130837514,
					2130837515,
					2130837516,
					2130837517,
					2130837518,
					2130837519,
					2130837520,
					2130837521,
					2130837522,
					2130837523,
					2130837525,
					2130837526,
					2130837527,
					2130837528,
					2130837529,
					2130837530,
					2130837531,
					2130837532,
					2130837533,
					2130837534,
					2130837535,
					2130837536,
					2130837537,
					2130837538,
					2130837539,
					2130837540,
					2130837541,
					2130837544,
					2130837545,
					2130837546,
					2130837547,
					2130837548,
					2130837554,
					2130837569,
					2130837570,
					2130837571,
					2130837572,
					2130837573,
					2130837574,
					2130837579,
					2130837580,
					2130837583,
					2130837584,
					2130837591,
					2130837592,
					2130837593,
					2130837594,
					2130837595,
					2130837596,
					2130837597,
					2130837598,
					2130837599,
					2130837601,
					2130837610,
					2130837616,
					2130837617,
					2130837618,
					2130837621,
					2130837623,
					2130837626,
					2130837627,
					2130837628,
					2130837629,
					2130837630,
					2130837651,
					2130837659,
					2130837674,
					2130837675,
					2130837678,
					2130837679,
					2130837680,
					2130837681,
					2130837682,
					2130837683,
					2130837684,
					2130837700,
					2130837701,
					2130837702,
					2130837703,
					2130837705,
					2130837711,
					2130837712,
					2130837713,
					2130837714,
					2130837718,
					2130837719,
					2130837720,
					2130837721,
					2130837732,
					2130837733,
					2130837747,
					2130837750,
					2130837751,
					2130837752,
					2130837753,
					2130837754,
					2130837755,
					2130837756,
					2130837757,
					2130837758,
					2130837759,
					2130837780,
					2130837781,
					2130837782,
					2130837783,
					2130837793,
					2130837795,
					2130837796,
					2130837797,
					2130837798,
					2130837799,
					2130837800,
					2130837801,
					2130837802,
					2130837803,
					2130837804};
				
				ButtonBarLayout = new int[] {
					2130837549};
				
				ColorStateListItem = new int[] {
					16843173,
					16843551,
					2130837550};
				
				CompoundButton = new int[] {
					16843015,
					2130837581,
					2130837582};
				
				CoordinatorLayout = new int[] {
					2130837664,
					2130837737};
				
				CoordinatorLayout_Layout = new int[] {
					16842931,
					2130837667,
					2130837668,
					2130837669,
					2130837670,
					2130837671,
					2130837672};
				
				CustomFonts = new int[] {
					2130837612};
				
				DayIndex = new int[] {
					2130837614};
				
				DrawerArrowToggle = new int[] {
					2130837552,
					2130837553,
					2130837565,
					2130837590,
					2130837624,
					2130837647,
					2130837731,
					2130837761};
				
				FontFamily = new int[] {
					2130837638,
					2130837639,
					2130837640,
					2130837641,
					2130837642,
					2130837643};
				
				FontFamilyFont = new int[] {
					16844082,
					16844083,
					16844095,
					16844143,
					16844144,
					2130837636,
					2130837644,
					2130837645,
					2130837646,
					2130837790};
				
				GradientColor = new int[] {
					16843165,
					16843166,
					16843169,
					16843170,
					16843171,
					16843172,
					16843265,
					16843275,
					16844048,
					16844049,
					16844050,
					16844051};
				
				GradientColorItem = new int[] {
					16843173,
					16844052};
				
				LinearLayoutCompat = new int[] {
					16842927,
					16842948,
					16843046,
					16843047,
					16843048,
					2130837620,
					2130837622,
					2130837688,
					2130837727};
				
				LinearLayoutCompat_Layout = new int[] {
					16842931,
					16842996,
					16842997,
					16843137};
				
				ListPopupWindow = new int[] {
					16843436,
					16843437};
				
				LoadingImageView = new int[] {
					2130837585,
					2130837657,
					2130837658};
				
				MenuGroup = new int[] {
					16842766,
					16842960,
					16843156,
					16843230,
					16843231,
					16843232};
				
				MenuItem = new int[] {
					16842754,
					16842766,
					16842960,
					16843014,
					16843156,
					16843230,
					16843231,
					16843233,
					16843234,
					16843235,
					16843236,
					16843237,
					16843375,
					2130837524,
					2130837542,
					2130837543,
					2130837551,
					2130837603,
					2130837654,
					2130837655,
					2130837694,
					2130837726,
					2130837784};
				
				MenuView = new int[] {
					16842926,
					16843052,
					16843053,
					16843054,
					16843055,
					16843056,
					16843057,
					2130837706,
					2130837738};
				
				MvxBinding = new int[] {
					2130837504,
					2130837508};
				
				MvxControl = new int[] {
					2130837510};
				
				MvxExpandableListView = new int[] {
					2130837506};
				
				MvxImageView = new int[] {
					2130837509};
				
				MvxListView = new int[] {
					2130837505,
					2130837507};
				
				PopupWindow = new int[] {
					16843126,
					16843465,
					2130837695};
				
				PopupWindowBackgroundState = new int[] {
					2130837736};
				
				RecycleListView = new int[] {
					2130837696,
					2130837699};
				
				SearchView = new int[] {
					16842970,
					16843039,
					16843296,
					16843364,
					2130837586,
					2130837602,
					2130837615,
					2130837648,
					2130837656,
					2130837666,
					2130837709,
					2130837710,
					2130837716,
					2130837717,
					2130837739,
					2130837744,
					2130837794};
				
				SignInButton = new int[] {
					2130837578,
					2130837600,
					2130837715};
				
				SlidingMenu = new int[] {
					2130837566,
					2130837567,
					2130837568,
					2130837633,
					2130837634,
					2130837689,
					2130837722,
					2130837723,
					2130837724,
					2130837725,
					2130837785,
					2130837786,
					2130837791,
					2130837792};
				
				Spinner = new int[] {
					16842930,
					16843126,
					16843131,
					16843362,
					2130837704};
				
				StateListDrawable = new int[] {
					16843036,
					16843156,
					16843157,
					16843158,
					16843532,
					16843533};
				
				StateListDrawableItem = new int[] {
					16843161};
				
				SwitchCompat = new int[] {
					16843044,
					16843045,
					16843074,
					2130837728,
					2130837734,
					2130837745,
					2130837746,
					2130837748,
					2130837762,
					2130837763,
					2130837764,
					2130837787,
					2130837788,
					2130837789};
				
				TextAppearance = new int[] {
					16842901,
					16842902,
					16842903,
					16842904,
					16842906,
					16842907,
					16843105,
					16843106,
					16843107,
					16843108,
					16843692,
					2130837637,
					2130837749};
				
				Toolbar = new int[] {
					16842927,
					16843072,
					2130837575,
					2130837588,
					2130837589,
					2130837604,
					2130837605,
					2130837606,
					2130837607,
					2130837608,
					2130837609,
					2130837685,
					2130837686,
					2130837687,
					2130837691,
					2130837692,
					2130837704,
					2130837740,
					2130837741,
					2130837742,
					2130837770,
					2130837771,
					2130837772,
					2130837773,
					2130837774,
					2130837775,
					2130837776,
					2130837777,
					2130837778};
				
				View = new int[] {
					16842752,
					16842970,
					2130837697,
					2130837698,
					2130837760};
				
				ViewBackgroundHelper = new int[] {
					16842964,
					2130837563,
					2130837564};
				
				ViewStubCompat = new int[] {
					16842960,
					16842994,
					16842995};
				
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
			
			public static int[] ActionBar;
			
			public static int[] ActionBarLayout;
			
			public static int[] ActionMenuItemView;
			
			public static int[] ActionMenuView;
			
			public static int[] ActionMode;
			
			public static int[] ActivityChooserView;
			
			public static int[] AlertDialog;
			
			public static int[] AnimatedStateListDrawableCompat;
			
			public static int[] AnimatedStateListDrawableItem;
			
			public static int[] AnimatedStateListDrawableTransition;
			
			public static int[] AppCompatImageView;
			
			public static int[] AppCompatSeekBar;
			
			public static int[] AppCompatTextHelper;
			
			public static int[] AppCompatTextView;
			
			public static int[] AppCompatTheme;
			
			public static int[] ButtonBarLayout;
			
			public static int[] ColorStateListItem;
			
			public static int[] CompoundButton;
			
			public static int[] CoordinatorLayout;
			
			public static int[] CustomFonts;
			
			public static int[] DayIndex;
			
			public static int[] DrawerArrowToggle;
			
			public static int[] FontFamily;
			
			public static int[] FontFamilyFont;
			
			public static int[] GradientColor;
			
			public static int[] GradientColorItem;
			
			public static int[] LinearLayoutCompat;
			
			public static int[] ListPopupWindow;
			
			public static int[] LoadingImageView;
			
			public static int[] MenuGroup;
			
			public static int[] MenuItem;
			
			public static int[] MenuView;
			
			public static int[] MvxBinding;
			
			public static int[] MvxControl;
			
			public static int[] MvxExpandableListView;
			
			public static int[] MvxImageView;
			
			public static int[] MvxListView;
			
			public static int[] PopupWindow;
			
			public static int[] PopupWindowBackgroundState;
			
			public static int[] RecycleListView;
			
			public static int[] SearchView;
			
			public static int[] SignInButton;
			
			public static int[] SlidingMenu;
			
			public static int[] Spinner;
			
			public static int[] StateListDrawable;
			
			public static int[] StateListDrawableItem;
			
			public static int[] SwitchCompat;
			
			public static int[] TextAppearance;
			
			public static int[] Toolbar;
			
			public static int[] View;
			
			public static int[] ViewBackgroundHelper;
			
			public static int[] ViewStubCompat;
			
			public const int ColorStateListItem_alpha = 0;
			
			public const int ColorStateListItem_android_alpha = 1;
			
			public const int ColorStateListItem_android_color = 2;
			
			public static int[] CoordinatorLayout_Layout;
			
			public const int CoordinatorLayout_Layout_android_layout_gravity = 1;
			
			public const int CoordinatorLayout_Layout_layout_anchor = 2;
			
			public const int CoordinatorLayout_Layout_layout_anchorGravity = 3;
			
			public const int CoordinatorLayout_Layout_layout_behavior = 4;
			
			public const int CoordinatorLayout_Layout_layout_dodgeInsetEdges = 5;
			
			public const int CoordinatorLayout_Layout_layout_insetEdge = 6;
			
			public const int CoordinatorLayout_Layout_layout_keyline = 7;
			
			public const int CoordinatorLayout_keylines = 8;
			
			public const int CoordinatorLayout_statusBarBackground = 9;
			
			public const int FontFamilyFont_android_font = 0;
			
			public const int FontFamilyFont_android_fontStyle = 1;
			
			public const int FontFamilyFont_android_fontVariationSettings = 2;
			
			public const int FontFamilyFont_android_fontWeight = 3;
			
			public const int FontFamilyFont_android_ttcIndex = 4;
			
			public const int FontFamilyFont_font = 5;
			
			public const int FontFamilyFont_fontStyle = 6;
			
			public const int FontFamilyFont_fontVariationSettings = 7;
			
			public const int FontFamilyFont_fontWeight = 8;
			
			public const int FontFamilyFont_ttcIndex = 9;
			
			public const int FontFamily_fontProviderAuthority = 0;
			
			public const int FontFamily_fontProviderCerts = 1;
			
			public const int FontFamily_fontProviderFetchStrategy = 2;
			
			public const int FontFamily_fontProviderFetchTimeout = 3;
			
			public const int FontFamily_fontProviderPackage = 4;
			
			public const int FontFamily_fontProviderQuery = 5;
			
			public const int GradientColorItem_android_color = 0;
			
			public const int GradientColorItem_android_offset = 1;
			
			public const int GradientColor_android_centerColor = 0;
			
			public const int GradientColor_android_centerX = 1;
			
			public const int GradientColor_android_centerY = 2;
			
			public const int GradientColor_android_endColor = 3;
			
			public const int GradientColor_android_endX = 4;
			
			public const int GradientColor_android_endY = 5;
			
			public const int GradientColor_android_gradientRadius = 6;
			
			public const int GradientColor_android_startColor = 7;
			
			public const int GradientColor_android_startX = 8;
			
			public const int GradientColor_android_startY = 9;
			
			public const int GradientColor_android_tileMode = 10;
			
			public const int GradientColor_android_type = 11;
			
			public static int[] LinearLayoutCompat_Layout;
			
			public const int MvxBinding_MvxBind = 0;
			
			public const int MvxBinding_MvxLang = 1;
			
			public const int MvxControl_MvxTemplate = 0;
			
			public const int MvxExpandableListView_MvxGroupItemTemplate = 0;
			
			public const int MvxListView_MvxDropDownItemTemplate = 0;
			
			public const int MvxListView_MvxItemTemplate = 1;
			
			public const int SlidingMenu_behindOffset = 0;
			
			public const int SlidingMenu_behindScrollScale = 1;
			
			public const int SlidingMenu_behindWidth = 2;
			
			public const int SlidingMenu_fadeDegree = 3;
			
			public const int SlidingMenu_fadeEnabled = 4;
			
			public const int SlidingMenu_mode = 5;
			
			public const int SlidingMenu_selectorDrawable = 6;
			
			public const int SlidingMenu_selectorEnabled = 7;
			
			public const int SlidingMenu_shadowDrawable = 8;
			
			public const int SlidingMenu_shadowWidth = 9;
			
			public const int SlidingMenu_touchModeAbove = 10;
			
			public const int SlidingMenu_touchModeBehind = 11;
			
			public const int SlidingMenu_viewAbove = 12;
			
			public const int SlidingMenu_viewBehind = 13;
		}
		
		public partial class Attribute
		{
			
			// aapt resource value: 0x7F02012D
			public const int MvxBind = 2130837805;
			
			// aapt resource value: 0x7F02012E
			public const int MvxDropDownItemTemplate = 2130837806;
			
			// aapt resource value: 0x7F02012F
			public const int MvxGroupItemTemplate = 2130837807;
			
			// aapt resource value: 0x7F020130
			public const int MvxItemTemplate = 2130837808;
			
			// aapt resource value: 0x7F020131
			public const int MvxLang = 2130837809;
			
			// aapt resource value: 0x7F020132
			public const int MvxTemplate = 2130837810;
			
			// aapt resource value: 0x7F020133
			public const int alpha = 2130837811;
			
			// aapt resource value: 0x7F020134
			public const int behindOffset = 2130837812;
			
			// aapt resource value: 0x7F020135
			public const int behindScrollScale = 2130837813;
			
			// aapt resource value: 0x7F020136
			public const int behindWidth = 2130837814;
			
			// aapt resource value: 0x7F020137
			public const int coordinatorLayoutStyle = 2130837815;
			
			// aapt resource value: 0x7F020138
			public const int fadeDegree = 2130837816;
			
			// aapt resource value: 0x7F020139
			public const int fadeEnabled = 2130837817;
			
			// aapt resource value: 0x7F02013A
			public const int font = 2130837818;
			
			// aapt resource value: 0x7F02013B
			public const int fontProviderAuthority = 2130837819;
			
			// aapt resource value: 0x7F02013C
			public const int fontProviderCerts = 2130837820;
			
			// aapt resource value: 0x7F02013D
			public const int fontProviderFetchStrategy = 2130837821;
			
			// aapt resource value: 0x7F02013E
			public const int fontProviderFetchTimeout = 2130837822;
			
			// aapt resource value: 0x7F02013F
			public const int fontProviderPackage = 2130837823;
			
			// aapt resource value: 0x7F020140
			public const int fontProviderQuery = 2130837824;
			
			// aapt resource value: 0x7F020141
			public const int fontStyle = 2130837825;
			
			// aapt resource value: 0x7F020142
			public const int fontVariationSettings = 2130837826;
			
			// aapt resource value: 0x7F020143
			public const int fontWeight = 2130837827;
			
			// aapt resource value: 0x7F020144
			public const int keylines = 2130837828;
			
			// aapt resource value: 0x7F020145
			public const int layout_anchor = 2130837829;
			
			// aapt resource value: 0x7F020146
			public const int layout_anchorGravity = 2130837830;
			
			// aapt resource value: 0x7F020147
			public const int layout_behavior = 2130837831;
			
			// aapt resource value: 0x7F020148
			public const int layout_dodgeInsetEdges = 2130837832;
			
			// aapt resource value: 0x7F020149
			public const int layout_insetEdge = 2130837833;
			
			// aapt resource value: 0x7F02014A
			public const int layout_keyline = 2130837834;
			
			// aapt resource value: 0x7F02014B
			public const int mode = 2130837835;
			
			// aapt resource value: 0x7F02014C
			public const int selectorDrawable = 2130837836;
			
			// aapt resource value: 0x7F02014D
			public const int selectorEnabled = 2130837837;
			
			// aapt resource value: 0x7F02014E
			public const int shadowDrawable = 2130837838;
			
			// aapt resource value: 0x7F02014F
			public const int shadowWidth = 2130837839;
			
			// aapt resource value: 0x7F020150
			public const int statusBarBackground = 2130837840;
			
			// aapt resource value: 0x7F020151
			public const int touchModeAbove = 2130837841;
			
			// aapt resource value: 0x7F020152
			public const int touchModeBehind = 2130837842;
			
			// aapt resource value: 0x7F020153
			public const int ttcIndex = 2130837843;
			
			// aapt resource value: 0x7F020154
			public const int viewAbove = 2130837844;
			
			// aapt resource value: 0x7F020155
			public const int viewBehind = 2130837845;
		}
		
		public partial class Color
		{
			
			// aapt resource value: 0x7F040000
			public const int colorPrimary = 2130968576;
			
			// aapt resource value: 0x7F040001
			public const int color_bg = 2130968577;
			
			// aapt resource value: 0x7F040002
			public const int layoutBackgroundColor = 2130968578;
			
			// aapt resource value: 0x7F040003
			public const int notification_action_color_filter = 2130968579;
			
			// aapt resource value: 0x7F040004
			public const int notification_icon_bg_color = 2130968580;
			
			// aapt resource value: 0x7F040005
			public const int notification_material_background_media_default_color = 2130968581;
			
			// aapt resource value: 0x7F040006
			public const int primary_text_default_material_dark = 2130968582;
			
			// aapt resource value: 0x7F040007
			public const int ripple_material_light = 2130968583;
			
			// aapt resource value: 0x7F040008
			public const int secondary_text_default_material_dark = 2130968584;
			
			// aapt resource value: 0x7F040009
			public const int secondary_text_default_material_light = 2130968585;
		}
		
		public partial class Dimension
		{
			
			// aapt resource value: 0x7F050000
			public const int compat_button_inset_horizontal_material = 2131034112;
			
			// aapt resource value: 0x7F050001
			public const int compat_button_inset_vertical_material = 2131034113;
			
			// aapt resource value: 0x7F050002
			public const int compat_button_padding_horizontal_material = 2131034114;
			
			// aapt resource value: 0x7F050003
			public const int compat_button_padding_vertical_material = 2131034115;
			
			// aapt resource value: 0x7F050004
			public const int compat_control_corner_material = 2131034116;
			
			// aapt resource value: 0x7F050005
			public const int compat_notification_large_icon_max_height = 2131034117;
			
			// aapt resource value: 0x7F050006
			public const int compat_notification_large_icon_max_width = 2131034118;
			
			// aapt resource value: 0x7F050007
			public const int notification_action_icon_size = 2131034119;
			
			// aapt resource value: 0x7F050008
			public const int notification_action_text_size = 2131034120;
			
			// aapt resource value: 0x7F050009
			public const int notification_big_circle_margin = 2131034121;
			
			// aapt resource value: 0x7F05000A
			public const int notification_content_margin_start = 2131034122;
			
			// aapt resource value: 0x7F05000B
			public const int notification_large_icon_height = 2131034123;
			
			// aapt resource value: 0x7F05000C
			public const int notification_large_icon_width = 2131034124;
			
			// aapt resource value: 0x7F05000D
			public const int notification_main_column_padding_top = 2131034125;
			
			// aapt resource value: 0x7F05000E
			public const int notification_media_narrow_margin = 2131034126;
			
			// aapt resource value: 0x7F05000F
			public const int notification_right_icon_size = 2131034127;
			
			// aapt resource value: 0x7F050010
			public const int notification_right_side_padding_top = 2131034128;
			
			// aapt resource value: 0x7F050011
			public const int notification_small_icon_background_padding = 2131034129;
			
			// aapt resource value: 0x7F050012
			public const int notification_small_icon_size_as_large = 2131034130;
			
			// aapt resource value: 0x7F050013
			public const int notification_subtext_size = 2131034131;
			
			// aapt resource value: 0x7F050014
			public const int notification_top_pad = 2131034132;
			
			// aapt resource value: 0x7F050015
			public const int notification_top_pad_large_text = 2131034133;
			
			// aapt resource value: 0x7F050016
			public const int subtitle_corner_radius = 2131034134;
			
			// aapt resource value: 0x7F050017
			public const int subtitle_outline_width = 2131034135;
			
			// aapt resource value: 0x7F050018
			public const int subtitle_shadow_offset = 2131034136;
			
			// aapt resource value: 0x7F050019
			public const int subtitle_shadow_radius = 2131034137;
		}
		
		public partial class Style
		{
			
			// aapt resource value: 0x7F0C0000
			public const int TextAppearance_Compat_Notification = 2131492864;
			
			// aapt resource value: 0x7F0C0001
			public const int TextAppearance_Compat_Notification_Info = 2131492865;
			
			// aapt resource value: 0x7F0C0002
			public const int TextAppearance_Compat_Notification_Info_Media = 2131492866;
			
			// aapt resource value: 0x7F0C0003
			public const int TextAppearance_Compat_Notification_Line2 = 2131492867;
			
			// aapt resource value: 0x7F0C0004
			public const int TextAppearance_Compat_Notification_Line2_Media = 2131492868;
			
			// aapt resource value: 0x7F0C0005
			public const int TextAppearance_Compat_Notification_Media = 2131492869;
			
			// aapt resource value: 0x7F0C0006
			public const int TextAppearance_Compat_Notification_Time = 2131492870;
			
			// aapt resource value: 0x7F0C0007
			public const int TextAppearance_Compat_Notification_Time_Media = 2131492871;
			
			// aapt resource value: 0x7F0C0008
			public const int TextAppearance_Compat_Notification_Title = 2131492872;
			
			// aapt resource value: 0x7F0C0009
			public const int TextAppearance_Compat_Notification_Title_Media = 2131492873;
			
			// aapt resource value: 0x7F0C000A
			public const int Widget_Compat_NotificationActionContainer = 2131492874;
			
			// aapt resource value: 0x7F0C000B
			public const int Widget_Compat_NotificationActionText = 2131492875;
			
			// aapt resource value: 0x7F0C000C
			public const int Widget_Support_CoordinatorLayout = 2131492876;
		}
	}
}
