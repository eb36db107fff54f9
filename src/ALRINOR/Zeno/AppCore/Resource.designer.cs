#pragma warning disable 1591

namespace ALRINOR.Zeno.AppCore
{
	/// <summary>
	/// Helper class that is populated at runtime by the Android SDK
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public Resource()
		{
		}

		public class Animation
		{
			
			// aapt resource value: 0x7f040000
			public static int pull_in_left = 2130968576;
			
			// aapt resource value: 0x7f040001
			public static int pull_in_right = 2130968577;
			
			// aapt resource value: 0x7f040002
			public static int push_out_left = 2130968578;
			
			// aapt resource value: 0x7f040003
			public static int push_out_right = 2130968579;
			
			static Animation()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation()
			{
			}
		}
		
		public class Attribute
		{
			
			// aapt resource value: 0x7f010000
			public static int MvxBind = 2130771968;
			
			// aapt resource value: 0x7f010004
			public static int MvxDropDownItemTemplate = 2130771972;
			
			// aapt resource value: 0x7f010005
			public static int MvxGroupItemTemplate = 2130771973;
			
			// aapt resource value: 0x7f010003
			public static int MvxItemTemplate = 2130771971;
			
			// aapt resource value: 0x7f010001
			public static int MvxLang = 2130771969;
			
			// aapt resource value: 0x7f010006
			public static int MvxSource = 2130771974;
			
			// aapt resource value: 0x7f010002
			public static int MvxTemplate = 2130771970;
			
			// aapt resource value: 0x7f010007
			public static int numberOfDecimals = 2130771975;
			
			// aapt resource value: 0x7f010008
			public static int numberOfPreDecimals = 2130771976;
			
			// aapt resource value: 0x7f010009
			public static int signed = 2130771977;
			
			// aapt resource value: 0x7f01000a
			public static int value = 2130771978;
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public static int action_about = 2130837504;
			
			// aapt resource value: 0x7f020001
			public static int action_about_light = 2130837505;
			
			// aapt resource value: 0x7f020002
			public static int action_accept_dark = 2130837506;
			
			// aapt resource value: 0x7f020003
			public static int action_accept_light = 2130837507;
			
			// aapt resource value: 0x7f020004
			public static int action_add_dark = 2130837508;
			
			// aapt resource value: 0x7f020005
			public static int action_cancel_dark = 2130837509;
			
			// aapt resource value: 0x7f020006
			public static int action_cancel_light = 2130837510;
			
			// aapt resource value: 0x7f020007
			public static int action_delete_dark = 2130837511;
			
			// aapt resource value: 0x7f020008
			public static int action_edit_dark = 2130837512;
			
			// aapt resource value: 0x7f020009
			public static int action_edit_light = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public static int add_data = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public static int addcontent_dark = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public static int autocad_sym100_pin_circle_square = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public static int autocad_sym2_plus = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public static int autocad_sym32_dot_circle = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public static int autocad_sym33_circle = 2130837519;
			
			// aapt resource value: 0x7f020010
			public static int autocad_sym34_plus_circle = 2130837520;
			
			// aapt resource value: 0x7f020011
			public static int autocad_sym35_cross_circle = 2130837521;
			
			// aapt resource value: 0x7f020012
			public static int autocad_sym36_pin_circle = 2130837522;
			
			// aapt resource value: 0x7f020013
			public static int autocad_sym3_cross = 2130837523;
			
			// aapt resource value: 0x7f020014
			public static int autocad_sym4_pin = 2130837524;
			
			// aapt resource value: 0x7f020015
			public static int autocad_sym64_dot_square = 2130837525;
			
			// aapt resource value: 0x7f020016
			public static int autocad_sym65_square = 2130837526;
			
			// aapt resource value: 0x7f020017
			public static int autocad_sym66_plus_square = 2130837527;
			
			// aapt resource value: 0x7f020018
			public static int autocad_sym67_cross_square = 2130837528;
			
			// aapt resource value: 0x7f020019
			public static int autocad_sym68_pin_square = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public static int autocad_sym96_dot_circle_square = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public static int autocad_sym97_circle_square = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public static int autocad_sym98_plus_circle_square = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public static int autocad_sym99_cross_circle_square = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public static int bottom_border = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public static int btn_minus = 2130837535;
			
			// aapt resource value: 0x7f020020
			public static int btn_plus = 2130837536;
			
			// aapt resource value: 0x7f020021
			public static int btn_plus_dark = 2130837537;
			
			// aapt resource value: 0x7f020022
			public static int btn_plus_tagview = 2130837538;
			
			// aapt resource value: 0x7f020023
			public static int btn_radio_off_holo_light = 2130837539;
			
			// aapt resource value: 0x7f020024
			public static int button_main = 2130837540;
			
			// aapt resource value: 0x7f020025
			public static int button_main2 = 2130837541;
			
			// aapt resource value: 0x7f020026
			public static int circular_progress_bar = 2130837542;
			
			// aapt resource value: 0x7f020027
			public static int circular_progress_bar_indeterminate = 2130837543;
			
			// aapt resource value: 0x7f020028
			public static int drop_shadow_light = 2130837544;
			
			// aapt resource value: 0x7f020029
			public static int drop_shadow_light_default = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public static int drop_shadow_light_pressed = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public static int drop_shadow_light_selected = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public static int Exlamation = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public static int Exlamation_red = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public static int folder_general = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public static int ic_action_warning = 2130837551;
			
			// aapt resource value: 0x7f020030
			public static int ic_input_get = 2130837552;
			
			// aapt resource value: 0x7f020031
			public static int ic_licensing_dark = 2130837553;
			
			// aapt resource value: 0x7f020032
			public static int ic_licensing_light = 2130837554;
			
			// aapt resource value: 0x7f020033
			public static int ic_menu_archive = 2130837555;
			
			// aapt resource value: 0x7f020034
			public static int ic_menu_back = 2130837556;
			
			// aapt resource value: 0x7f020035
			public static int ic_menu_back_light = 2130837557;
			
			// aapt resource value: 0x7f020036
			public static int ic_menu_gallery = 2130837558;
			
			// aapt resource value: 0x7f020037
			public static int ic_menu_points_dark = 2130837559;
			
			// aapt resource value: 0x7f020038
			public static int ic_menu_points_light = 2130837560;
			
			// aapt resource value: 0x7f020039
			public static int ic_menu_refresh_dark = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public static int item_background = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public static int navigation_cancel = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public static int navigation_cancel_light = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public static int properties_button = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public static int right_bottom_corner = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public static int settings = 2130837567;
			
			// aapt resource value: 0x7f020040
			public static int shared_folder_light = 2130837568;
			
			// aapt resource value: 0x7f020041
			public static int slnType_code = 2130837569;
			
			// aapt resource value: 0x7f020042
			public static int slnType_navigated = 2130837570;
			
			// aapt resource value: 0x7f020043
			public static int slnType_phase = 2130837571;
			
			// aapt resource value: 0x7f020044
			public static int spinner_48_inner_holo = 2130837572;
			
			// aapt resource value: 0x7f020045
			public static int switch_bg = 2130837573;
			
			// aapt resource value: 0x7f020046
			public static int switch_grid_geog = 2130837574;
			
			// aapt resource value: 0x7f020047
			public static int switch_grid_geog_background = 2130837575;
			
			// aapt resource value: 0x7f020048
			public static int switch_grid_geog_grid = 2130837576;
			
			// aapt resource value: 0x7f020049
			public static int switch_grid_geog_world = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public static int switch_off = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public static int switch_on = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public static int switch_states = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public static int tagview_background = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public static int text_states = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public static int toolpool_title_background = 2130837583;
			
			// aapt resource value: 0x7f020050
			public static int tooltip_background = 2130837584;
			
			// aapt resource value: 0x7f020051
			public static int validation_border = 2130837585;
			
			// aapt resource value: 0x7f020052
			public static int zeno_white_small = 2130837586;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Id
		{
			
			// aapt resource value: 0x7f05006b
			public static int CategoryView = 2131034219;
			
			// aapt resource value: 0x7f050010
			public static int CoordSys = 2131034128;
			
			// aapt resource value: 0x7f05000f
			public static int CoordSysLabel = 2131034127;
			
			// aapt resource value: 0x7f05002f
			public static int Height = 2131034159;
			
			// aapt resource value: 0x7f050046
			public static int Label2D = 2131034182;
			
			// aapt resource value: 0x7f050049
			public static int Label3D = 2131034185;
			
			// aapt resource value: 0x7f05005f
			public static int LabelDist = 2131034207;
			
			// aapt resource value: 0x7f05004c
			public static int LabelHeight = 2131034188;
			
			// aapt resource value: 0x7f050003
			public static int LabelPeriod = 2131034115;
			
			// aapt resource value: 0x7f05005c
			public static int LabelTime = 2131034204;
			
			// aapt resource value: 0x7f05006a
			public static int LowerToolBar = 2131034218;
			
			// aapt resource value: 0x7f050000
			public static int MvvmCrossTagId = 2131034112;
			
			// aapt resource value: 0x7f050001
			public static int MvxBindingTagUnique = 2131034113;
			
			// aapt resource value: 0x7f050045
			public static int TitleAcc = 2131034181;
			
			// aapt resource value: 0x7f050002
			public static int TitleAvg = 2131034114;
			
			// aapt resource value: 0x7f05005b
			public static int TitleStrm = 2131034203;
			
			// aapt resource value: 0x7f050069
			public static int UpperToolBar = 2131034217;
			
			// aapt resource value: 0x7f050048
			public static int abb2D = 2131034184;
			
			// aapt resource value: 0x7f05004b
			public static int abb3D = 2131034187;
			
			// aapt resource value: 0x7f050061
			public static int abbDist = 2131034209;
			
			// aapt resource value: 0x7f050005
			public static int abbPeriod = 2131034117;
			
			// aapt resource value: 0x7f05005e
			public static int abbTime = 2131034206;
			
			// aapt resource value: 0x7f050007
			public static int btnCancel = 2131034119;
			
			// aapt resource value: 0x7f05004f
			public static int btnOk = 2131034191;
			
			// aapt resource value: 0x7f050033
			public static int containerToolTip = 2131034163;
			
			// aapt resource value: 0x7f050034
			public static int containerToolTipImagesContainer = 2131034164;
			
			// aapt resource value: 0x7f050044
			public static int dataWrapper = 2131034180;
			
			// aapt resource value: 0x7f05000d
			public static int datePicker = 2131034125;
			
			// aapt resource value: 0x7f05000c
			public static int distoConnectProgress = 2131034124;
			
			// aapt resource value: 0x7f050013
			public static int easting = 2131034131;
			
			// aapt resource value: 0x7f050015
			public static int eastingAbbrevation = 2131034133;
			
			// aapt resource value: 0x7f050047
			public static int edit2D = 2131034183;
			
			// aapt resource value: 0x7f05004a
			public static int edit3D = 2131034186;
			
			// aapt resource value: 0x7f050060
			public static int editDist = 2131034208;
			
			// aapt resource value: 0x7f05004d
			public static int editHeight = 2131034189;
			
			// aapt resource value: 0x7f050004
			public static int editPeriod = 2131034116;
			
			// aapt resource value: 0x7f05005d
			public static int editTime = 2131034205;
			
			// aapt resource value: 0x7f05006e
			public static int errorMark = 2131034222;
			
			// aapt resource value: 0x7f050018
			public static int gridHeight = 2131034136;
			
			// aapt resource value: 0x7f05001c
			public static int heightAbbrevation = 2131034140;
			
			// aapt resource value: 0x7f050063
			public static int ibtnAdd = 2131034211;
			
			// aapt resource value: 0x7f050065
			public static int ibtnRemove = 2131034213;
			
			// aapt resource value: 0x7f050043
			public static int imgAntenna = 2131034179;
			
			// aapt resource value: 0x7f05003a
			public static int imgItem = 2131034170;
			
			// aapt resource value: 0x7f050037
			public static int imgToolTipCloseCross = 2131034167;
			
			// aapt resource value: 0x7f050035
			public static int imgToolTipToolImage = 2131034165;
			
			// aapt resource value: 0x7f050052
			public static int ivSymbol = 2131034194;
			
			// aapt resource value: 0x7f050011
			public static int labelEastingReadOnly = 2131034129;
			
			// aapt resource value: 0x7f05001a
			public static int labelGridHeightReadOnly = 2131034138;
			
			// aapt resource value: 0x7f050016
			public static int labelNorthingReadOnly = 2131034134;
			
			// aapt resource value: 0x7f05001e
			public static int latitude = 2131034142;
			
			// aapt resource value: 0x7f05001f
			public static int latitudeDegree = 2131034143;
			
			// aapt resource value: 0x7f050021
			public static int latitudeDegreeSign = 2131034145;
			
			// aapt resource value: 0x7f050024
			public static int latitudeDirection = 2131034148;
			
			// aapt resource value: 0x7f050031
			public static int latitudeHeight = 2131034161;
			
			// aapt resource value: 0x7f050020
			public static int latitudeMinute = 2131034144;
			
			// aapt resource value: 0x7f050023
			public static int latitudeMinuteSign = 2131034147;
			
			// aapt resource value: 0x7f050022
			public static int latitudeSecond = 2131034146;
			
			// aapt resource value: 0x7f050025
			public static int latitudeSecondSign = 2131034149;
			
			// aapt resource value: 0x7f050068
			public static int layoutBaseCustomizing = 2131034216;
			
			// aapt resource value: 0x7f050067
			public static int layoutParentCustomizing = 2131034215;
			
			// aapt resource value: 0x7f050050
			public static int layoutWizButtons = 2131034192;
			
			// aapt resource value: 0x7f050028
			public static int longitude = 2131034152;
			
			// aapt resource value: 0x7f050026
			public static int longitudeDegree = 2131034150;
			
			// aapt resource value: 0x7f05002a
			public static int longitudeDegreeSign = 2131034154;
			
			// aapt resource value: 0x7f05002d
			public static int longitudeDirection = 2131034157;
			
			// aapt resource value: 0x7f050029
			public static int longitudeMinute = 2131034153;
			
			// aapt resource value: 0x7f05002c
			public static int longitudeMinuteSign = 2131034156;
			
			// aapt resource value: 0x7f05002b
			public static int longitudeSecond = 2131034155;
			
			// aapt resource value: 0x7f05002e
			public static int longitudeSecondSign = 2131034158;
			
			// aapt resource value: 0x7f05000b
			public static int lvDataSources = 2131034123;
			
			// aapt resource value: 0x7f050062
			public static int lvFeatures = 2131034210;
			
			// aapt resource value: 0x7f05004e
			public static int lvItems = 2131034190;
			
			// aapt resource value: 0x7f05006c
			public static int movementLayer = 2131034220;
			
			// aapt resource value: 0x7f050014
			public static int northing = 2131034132;
			
			// aapt resource value: 0x7f050019
			public static int northingAbbrevation = 2131034137;
			
			// aapt resource value: 0x7f050051
			public static int okcancelDivider = 2131034193;
			
			// aapt resource value: 0x7f050055
			public static int progressBar = 2131034197;
			
			// aapt resource value: 0x7f050056
			public static int progressCircle = 2131034198;
			
			// aapt resource value: 0x7f05003c
			public static int rbtSelection = 2131034172;
			
			// aapt resource value: 0x7f05000a
			public static int rlDialogButtonHolder = 2131034122;
			
			// aapt resource value: 0x7f05003d
			public static int rlInfo = 2131034173;
			
			// aapt resource value: 0x7f050038
			public static int scrollTextContainer = 2131034168;
			
			// aapt resource value: 0x7f050059
			public static int sepCategory = 2131034201;
			
			// aapt resource value: 0x7f050006
			public static int seperator1 = 2131034118;
			
			// aapt resource value: 0x7f05005a
			public static int settingItemSeperator = 2131034202;
			
			// aapt resource value: 0x7f050008
			public static int spinner_datatype = 2131034120;
			
			// aapt resource value: 0x7f050032
			public static int svContainer = 2131034162;
			
			// aapt resource value: 0x7f05006d
			public static int textToValidate = 2131034221;
			
			// aapt resource value: 0x7f050036
			public static int textTooltipToolName = 2131034166;
			
			// aapt resource value: 0x7f050066
			public static int timePicker = 2131034214;
			
			// aapt resource value: 0x7f05000e
			public static int title = 2131034126;
			
			// aapt resource value: 0x7f050012
			public static int titleEasting = 2131034130;
			
			// aapt resource value: 0x7f05001b
			public static int titleGridHeight = 2131034139;
			
			// aapt resource value: 0x7f050030
			public static int titleHeight = 2131034160;
			
			// aapt resource value: 0x7f050017
			public static int titleNorthing = 2131034135;
			
			// aapt resource value: 0x7f05001d
			public static int titlelatitude = 2131034141;
			
			// aapt resource value: 0x7f050027
			public static int titlelongitude = 2131034151;
			
			// aapt resource value: 0x7f050058
			public static int tvCategoryName = 2131034200;
			
			// aapt resource value: 0x7f05003f
			public static int tvDescription = 2131034175;
			
			// aapt resource value: 0x7f050040
			public static int tvHeading = 2131034176;
			
			// aapt resource value: 0x7f050009
			public static int tvMsg = 2131034121;
			
			// aapt resource value: 0x7f05003e
			public static int tvName = 2131034174;
			
			// aapt resource value: 0x7f050041
			public static int tvText1 = 2131034177;
			
			// aapt resource value: 0x7f050042
			public static int tvText2 = 2131034178;
			
			// aapt resource value: 0x7f050057
			public static int txtAfterProgressCircle = 2131034199;
			
			// aapt resource value: 0x7f050054
			public static int txtBeforeProgressCircle = 2131034196;
			
			// aapt resource value: 0x7f050039
			public static int txtToolTipText = 2131034169;
			
			// aapt resource value: 0x7f050053
			public static int txtTopInfo = 2131034195;
			
			// aapt resource value: 0x7f050064
			public static int vArrow = 2131034212;
			
			// aapt resource value: 0x7f05003b
			public static int vPadding = 2131034171;
			
			// aapt resource value: 0x7f05006f
			public static int validationMessage = 2131034223;
			
			// aapt resource value: 0x7f050070
			public static int webbrowser = 2131034224;
			
			// aapt resource value: 0x7f050071
			public static int webview = 2131034225;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Layout
		{
			
			// aapt resource value: 0x7f030000
			public static int activatable_settings_item = 2130903040;
			
			// aapt resource value: 0x7f030001
			public static int averaging_dialog = 2130903041;
			
			// aapt resource value: 0x7f030002
			public static int cancel_button = 2130903042;
			
			// aapt resource value: 0x7f030003
			public static int clickable_list = 2130903043;
			
			// aapt resource value: 0x7f030004
			public static int confirmation_dialog = 2130903044;
			
			// aapt resource value: 0x7f030005
			public static int datalist_view = 2130903045;
			
			// aapt resource value: 0x7f030006
			public static int datepicker_dialog = 2130903046;
			
			// aapt resource value: 0x7f030007
			public static int enter_coordinates_dialog = 2130903047;
			
			// aapt resource value: 0x7f030008
			public static int entertext = 2130903048;
			
			// aapt resource value: 0x7f030009
			public static int fragment_tooltip = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public static int internet_connection_error_view = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public static int item_activatable = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public static int item_checkable = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public static int item_checkbox = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public static int item_checkbox_right = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public static int item_navigable = 2130903055;
			
			// aapt resource value: 0x7f030010
			public static int item_radio = 2130903056;
			
			// aapt resource value: 0x7f030011
			public static int item_radio_slntype = 2130903057;
			
			// aapt resource value: 0x7f030012
			public static int item_selectable = 2130903058;
			
			// aapt resource value: 0x7f030013
			public static int item_selectable_noprop = 2130903059;
			
			// aapt resource value: 0x7f030014
			public static int item_selection_dialog = 2130903060;
			
			// aapt resource value: 0x7f030015
			public static int item_settings = 2130903061;
			
			// aapt resource value: 0x7f030016
			public static int item_settings_with_image = 2130903062;
			
			// aapt resource value: 0x7f030017
			public static int license_key_edit = 2130903063;
			
			// aapt resource value: 0x7f030018
			public static int license_overview_view = 2130903064;
			
			// aapt resource value: 0x7f030019
			public static int limits_dialog = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public static int multiple_selection_dialog_view = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public static int ok_button = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public static int ok_cancel_button = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public static int oneline_item_with_image = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public static int progress_indicator_dialog = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public static int selection_dialog_view = 2130903071;
			
			// aapt resource value: 0x7f030020
			public static int setting_category_view = 2130903072;
			
			// aapt resource value: 0x7f030021
			public static int setting_item_seperator = 2130903073;
			
			// aapt resource value: 0x7f030022
			public static int settings_group = 2130903074;
			
			// aapt resource value: 0x7f030023
			public static int settings_item = 2130903075;
			
			// aapt resource value: 0x7f030024
			public static int settings_item_plain = 2130903076;
			
			// aapt resource value: 0x7f030025
			public static int single_selection_dialog_view = 2130903077;
			
			// aapt resource value: 0x7f030026
			public static int smb_credentials_dialog = 2130903078;
			
			// aapt resource value: 0x7f030027
			public static int smb_host_search_view = 2130903079;
			
			// aapt resource value: 0x7f030028
			public static int spinner_item_small = 2130903080;
			
			// aapt resource value: 0x7f030029
			public static int streaming_dialog = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public static int tagview = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public static int tagview_item = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public static int timepicker_dialog = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public static int toolbar_customizing = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public static int two_line_list_item = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public static int validatable_edittext = 2130903087;
			
			// aapt resource value: 0x7f030030
			public static int validatable_edittext_decimal = 2130903088;
			
			// aapt resource value: 0x7f030031
			public static int validation_message = 2130903089;
			
			// aapt resource value: 0x7f030032
			public static int web_browser_view = 2130903090;
			
			// aapt resource value: 0x7f030033
			public static int web_view_dialog = 2130903091;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class Style
		{
			
			// aapt resource value: 0x7f06001d
			public static int ActionBar = 2131099677;
			
			// aapt resource value: 0x7f060021
			public static int ActionBar_Dark = 2131099681;
			
			// aapt resource value: 0x7f060020
			public static int ActionBar_Light = 2131099680;
			
			// aapt resource value: 0x7f06001e
			public static int ActionBar_White = 2131099678;
			
			// aapt resource value: 0x7f06001f
			public static int ActionBarTitle = 2131099679;
			
			// aapt resource value: 0x7f060004
			public static int DialogEditTextHolo = 2131099652;
			
			// aapt resource value: 0x7f060019
			public static int DialogText = 2131099673;
			
			// aapt resource value: 0x7f060002
			public static int DialogTextSubtitle = 2131099650;
			
			// aapt resource value: 0x7f060003
			public static int DialogTextTitle = 2131099651;
			
			// aapt resource value: 0x7f060001
			public static int DialogTextViewHolo = 2131099649;
			
			// aapt resource value: 0x7f060005
			public static int DialogTitleDivider = 2131099653;
			
			// aapt resource value: 0x7f060000
			public static int EditTextHolo = 2131099648;
			
			// aapt resource value: 0x7f060018
			public static int GeneralDivider = 2131099672;
			
			// aapt resource value: 0x7f06000e
			public static int GeneralListView = 2131099662;
			
			// aapt resource value: 0x7f060010
			public static int ListItemGeneral = 2131099664;
			
			// aapt resource value: 0x7f060011
			public static int ListItemGeneralTwoLine = 2131099665;
			
			// aapt resource value: 0x7f060016
			public static int OkCancelButton = 2131099670;
			
			// aapt resource value: 0x7f060015
			public static int OkCancelDivider = 2131099669;
			
			// aapt resource value: 0x7f06000d
			public static int OneLineItem = 2131099661;
			
			// aapt resource value: 0x7f060017
			public static int PropertiesImageButton = 2131099671;
			
			// aapt resource value: 0x7f060008
			public static int SettingItemDivider = 2131099656;
			
			// aapt resource value: 0x7f06000a
			public static int SettingItemSubtitle = 2131099658;
			
			// aapt resource value: 0x7f060009
			public static int SettingItemTitle = 2131099657;
			
			// aapt resource value: 0x7f06000f
			public static int SettingListItemGeneral = 2131099663;
			
			// aapt resource value: 0x7f060012
			public static int SettingsBox = 2131099666;
			
			// aapt resource value: 0x7f060007
			public static int SettingsCategoryDivider = 2131099655;
			
			// aapt resource value: 0x7f060006
			public static int SettingsCategoryTitle = 2131099654;
			
			// aapt resource value: 0x7f060013
			public static int SettingsLayout = 2131099667;
			
			// aapt resource value: 0x7f060014
			public static int SettingsWrapper = 2131099668;
			
			// aapt resource value: 0x7f06000c
			public static int TwoLineItemSubtitle = 2131099660;
			
			// aapt resource value: 0x7f06000b
			public static int TwoLineItemTitle = 2131099659;
			
			// aapt resource value: 0x7f06001a
			public static int ZenoTheme = 2131099674;
			
			// aapt resource value: 0x7f06001b
			public static int ZenoTheme_Dialog = 2131099675;
			
			// aapt resource value: 0x7f06001c
			public static int ZenoTheme_ViewModelPopup = 2131099676;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
		
		public class Styleable
		{
			
			public static int[] EditTextDecimal = new int[] {
					2130771975,
					2130771976,
					2130771977,
					2130771978};
			
			// aapt resource value: 0
			public static int EditTextDecimal_numberOfDecimals = 0;
			
			// aapt resource value: 1
			public static int EditTextDecimal_numberOfPreDecimals = 1;
			
			// aapt resource value: 2
			public static int EditTextDecimal_signed = 2;
			
			// aapt resource value: 3
			public static int EditTextDecimal_value = 3;
			
			public static int[] MvxBinding = new int[] {
					2130771968,
					2130771969};
			
			// aapt resource value: 0
			public static int MvxBinding_MvxBind = 0;
			
			// aapt resource value: 1
			public static int MvxBinding_MvxLang = 1;
			
			public static int[] MvxControl = new int[] {
					2130771970};
			
			// aapt resource value: 0
			public static int MvxControl_MvxTemplate = 0;
			
			public static int[] MvxExpandableListView = new int[] {
					2130771973};
			
			// aapt resource value: 0
			public static int MvxExpandableListView_MvxGroupItemTemplate = 0;
			
			public static int[] MvxImageView = new int[] {
					2130771974};
			
			// aapt resource value: 0
			public static int MvxImageView_MvxSource = 0;
			
			public static int[] MvxListView = new int[] {
					2130771971,
					2130771972};
			
			// aapt resource value: 1
			public static int MvxListView_MvxDropDownItemTemplate = 1;
			
			// aapt resource value: 0
			public static int MvxListView_MvxItemTemplate = 0;
			
			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
	}
}
#pragma warning restore 1591
