#pragma warning disable 1591

namespace ALRINOR.Zeno.SurveyEngines {
	
	
	/// <summary>
	///  Maps array names to their resource ID's.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		static Resource() {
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
			public static int about = 2130837504;
			
			// aapt resource value: 0x7f020001
			public static int action_about = 2130837505;
			
			// aapt resource value: 0x7f020002
			public static int action_about_light = 2130837506;
			
			// aapt resource value: 0x7f020003
			public static int action_accept_dark = 2130837507;
			
			// aapt resource value: 0x7f020004
			public static int action_accept_light = 2130837508;
			
			// aapt resource value: 0x7f020005
			public static int action_add_dark = 2130837509;
			
			// aapt resource value: 0x7f020006
			public static int action_cancel_dark = 2130837510;
			
			// aapt resource value: 0x7f020007
			public static int action_cancel_light = 2130837511;
			
			// aapt resource value: 0x7f020008
			public static int action_delete_dark = 2130837512;
			
			// aapt resource value: 0x7f020009
			public static int action_edit_dark = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public static int action_edit_light = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public static int add_data = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public static int addcontent_dark = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public static int addcontent_light = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public static int antenna_height = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public static int autocad_sym100_pin_circle_square = 2130837519;
			
			// aapt resource value: 0x7f020010
			public static int autocad_sym2_plus = 2130837520;
			
			// aapt resource value: 0x7f020011
			public static int autocad_sym32_dot_circle = 2130837521;
			
			// aapt resource value: 0x7f020012
			public static int autocad_sym33_circle = 2130837522;
			
			// aapt resource value: 0x7f020013
			public static int autocad_sym34_plus_circle = 2130837523;
			
			// aapt resource value: 0x7f020014
			public static int autocad_sym35_cross_circle = 2130837524;
			
			// aapt resource value: 0x7f020015
			public static int autocad_sym36_pin_circle = 2130837525;
			
			// aapt resource value: 0x7f020016
			public static int autocad_sym3_cross = 2130837526;
			
			// aapt resource value: 0x7f020017
			public static int autocad_sym4_pin = 2130837527;
			
			// aapt resource value: 0x7f020018
			public static int autocad_sym64_dot_square = 2130837528;
			
			// aapt resource value: 0x7f020019
			public static int autocad_sym65_square = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public static int autocad_sym66_plus_square = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public static int autocad_sym67_cross_square = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public static int autocad_sym68_pin_square = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public static int autocad_sym96_dot_circle_square = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public static int autocad_sym97_circle_square = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public static int autocad_sym98_plus_circle_square = 2130837535;
			
			// aapt resource value: 0x7f020020
			public static int autocad_sym99_cross_circle_square = 2130837536;
			
			// aapt resource value: 0x7f020021
			public static int bluetooth = 2130837537;
			
			// aapt resource value: 0x7f020022
			public static int bluetooth_connected = 2130837538;
			
			// aapt resource value: 0x7f020023
			public static int bottom_border = 2130837539;
			
			// aapt resource value: 0x7f020024
			public static int btn_minus = 2130837540;
			
			// aapt resource value: 0x7f020025
			public static int btn_plus = 2130837541;
			
			// aapt resource value: 0x7f020026
			public static int btn_plus_dark = 2130837542;
			
			// aapt resource value: 0x7f020027
			public static int btn_plus_tagview = 2130837543;
			
			// aapt resource value: 0x7f020028
			public static int btn_radio_off_holo_light = 2130837544;
			
			// aapt resource value: 0x7f020029
			public static int button_main = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public static int button_main2 = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public static int circular_progress_bar = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public static int circular_progress_bar_indeterminate = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public static int coordinate_system = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public static int cutoff_angle = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public static int disto_s910_and_zeno20_in_holder = 2130837551;
			
			// aapt resource value: 0x7f020030
			public static int disto_s910_level_step1 = 2130837552;
			
			// aapt resource value: 0x7f020031
			public static int disto_s910_level_step2 = 2130837553;
			
			// aapt resource value: 0x7f020032
			public static int disto_s910_level_step3 = 2130837554;
			
			// aapt resource value: 0x7f020033
			public static int disto_s910_measure_buttons = 2130837555;
			
			// aapt resource value: 0x7f020034
			public static int disto_s910_measuring_pole_tape = 2130837556;
			
			// aapt resource value: 0x7f020035
			public static int disto_s910_nivel_tool = 2130837557;
			
			// aapt resource value: 0x7f020036
			public static int disto_s910_on_map_green = 2130837558;
			
			// aapt resource value: 0x7f020037
			public static int disto_s910_on_map_green_handSized = 2130837559;
			
			// aapt resource value: 0x7f020038
			public static int disto_s910_on_map_red = 2130837560;
			
			// aapt resource value: 0x7f020039
			public static int disto_s910_on_map_red_hand = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public static int disto_s910_on_map_red_handSized = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public static int disto_s910_onpole = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public static int disto_s910_ontri = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public static int disto_settings = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public static int drop_shadow_light = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public static int drop_shadow_light_default = 2130837567;
			
			// aapt resource value: 0x7f020040
			public static int drop_shadow_light_pressed = 2130837568;
			
			// aapt resource value: 0x7f020041
			public static int drop_shadow_light_selected = 2130837569;
			
			// aapt resource value: 0x7f020042
			public static int Exlamation = 2130837570;
			
			// aapt resource value: 0x7f020043
			public static int Exlamation_red = 2130837571;
			
			// aapt resource value: 0x7f020044
			public static int folder_general = 2130837572;
			
			// aapt resource value: 0x7f020045
			public static int gnss_rtk_dialup = 2130837573;
			
			// aapt resource value: 0x7f020046
			public static int gnss_rtk_internet = 2130837574;
			
			// aapt resource value: 0x7f020047
			public static int gnss_rtk_radio = 2130837575;
			
			// aapt resource value: 0x7f020048
			public static int gnss_rtk_sbas = 2130837576;
			
			// aapt resource value: 0x7f020049
			public static int gnss_solution_type_code = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public static int gnss_solution_type_code_black = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public static int gnss_solution_type_code_s = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public static int gnss_solution_type_code_white = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public static int gnss_solution_type_navigated = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public static int gnss_solution_type_navigated_black = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public static int gnss_solution_type_navigated_s = 2130837583;
			
			// aapt resource value: 0x7f020050
			public static int gnss_solution_type_navigated_white = 2130837584;
			
			// aapt resource value: 0x7f020051
			public static int gnss_solution_type_nopos = 2130837585;
			
			// aapt resource value: 0x7f020052
			public static int gnss_solution_type_nopos_black = 2130837586;
			
			// aapt resource value: 0x7f020053
			public static int gnss_solution_type_nopos_s = 2130837587;
			
			// aapt resource value: 0x7f020054
			public static int gnss_solution_type_nopos_white = 2130837588;
			
			// aapt resource value: 0x7f020055
			public static int gnss_solution_type_phase = 2130837589;
			
			// aapt resource value: 0x7f020056
			public static int gnss_solution_type_phase_black = 2130837590;
			
			// aapt resource value: 0x7f020057
			public static int gnss_solution_type_phase_s = 2130837591;
			
			// aapt resource value: 0x7f020058
			public static int gnss_solution_type_phase_white = 2130837592;
			
			// aapt resource value: 0x7f020059
			public static int ic_action_warning = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public static int ic_globe_light = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public static int ic_input_get = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public static int ic_licensing_dark = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public static int ic_licensing_light = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public static int ic_measure_gps_hand = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public static int ic_menu_archive = 2130837599;
			
			// aapt resource value: 0x7f020060
			public static int ic_menu_back = 2130837600;
			
			// aapt resource value: 0x7f020061
			public static int ic_menu_back_light = 2130837601;
			
			// aapt resource value: 0x7f020062
			public static int ic_menu_gallery = 2130837602;
			
			// aapt resource value: 0x7f020063
			public static int ic_menu_points_dark = 2130837603;
			
			// aapt resource value: 0x7f020064
			public static int ic_menu_points_light = 2130837604;
			
			// aapt resource value: 0x7f020065
			public static int ic_menu_refresh_dark = 2130837605;
			
			// aapt resource value: 0x7f020066
			public static int info_counter = 2130837606;
			
			// aapt resource value: 0x7f020067
			public static int item_background = 2130837607;
			
			// aapt resource value: 0x7f020068
			public static int list_gg02plus_color = 2130837608;
			
			// aapt resource value: 0x7f020069
			public static int list_gg03_color = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public static int navigation_cancel = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public static int navigation_cancel_light = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public static int nmea_antenna = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public static int notification_button = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public static int notification_zeno_white = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public static int properties_button = 2130837615;
			
			// aapt resource value: 0x7f020070
			public static int reset_antenna = 2130837616;
			
			// aapt resource value: 0x7f020071
			public static int right_bottom_corner = 2130837617;
			
			// aapt resource value: 0x7f020072
			public static int rtk_arrow = 2130837618;
			
			// aapt resource value: 0x7f020073
			public static int rtk_beacon = 2130837619;
			
			// aapt resource value: 0x7f020074
			public static int rtk_internet = 2130837620;
			
			// aapt resource value: 0x7f020075
			public static int rtk_radio = 2130837621;
			
			// aapt resource value: 0x7f020076
			public static int rtk_sbas = 2130837622;
			
			// aapt resource value: 0x7f020077
			public static int server = 2130837623;
			
			// aapt resource value: 0x7f020078
			public static int settings = 2130837624;
			
			// aapt resource value: 0x7f020079
			public static int settings_antenna = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public static int settings_coord_system = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public static int settings_nmea = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public static int settings_quality = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public static int settings_rtk = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public static int settings_unit = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public static int settings_white = 2130837631;
			
			// aapt resource value: 0x7f020080
			public static int shared_folder_light = 2130837632;
			
			// aapt resource value: 0x7f020081
			public static int slnType_code = 2130837633;
			
			// aapt resource value: 0x7f020082
			public static int slnType_navigated = 2130837634;
			
			// aapt resource value: 0x7f020083
			public static int slnType_phase = 2130837635;
			
			// aapt resource value: 0x7f020084
			public static int sourcetable = 2130837636;
			
			// aapt resource value: 0x7f020085
			public static int spinner_48_inner_holo = 2130837637;
			
			// aapt resource value: 0x7f020086
			public static int status_external_antenna = 2130837638;
			
			// aapt resource value: 0x7f020087
			public static int status_external_zeno20 = 2130837639;
			
			// aapt resource value: 0x7f020088
			public static int status_internal_antenna_zeno20 = 2130837640;
			
			// aapt resource value: 0x7f020089
			public static int status_number_of_satellites = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public static int switch_bg = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public static int switch_grid_geog = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public static int switch_grid_geog_background = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public static int switch_grid_geog_grid = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public static int switch_grid_geog_world = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public static int switch_off = 2130837647;
			
			// aapt resource value: 0x7f020090
			public static int switch_on = 2130837648;
			
			// aapt resource value: 0x7f020091
			public static int switch_states = 2130837649;
			
			// aapt resource value: 0x7f020092
			public static int tagview_background = 2130837650;
			
			// aapt resource value: 0x7f020093
			public static int target_hand = 2130837651;
			
			// aapt resource value: 0x7f020094
			public static int target_hand_crosshair = 2130837652;
			
			// aapt resource value: 0x7f020095
			public static int text_states = 2130837653;
			
			// aapt resource value: 0x7f020096
			public static int tool_settings = 2130837654;
			
			// aapt resource value: 0x7f020097
			public static int toolpool_title_background = 2130837655;
			
			// aapt resource value: 0x7f020098
			public static int tooltip_background = 2130837656;
			
			// aapt resource value: 0x7f020099
			public static int validation_border = 2130837657;
			
			// aapt resource value: 0x7f02009a
			public static int warning = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public static int warning_white_flat = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public static int zeno20 = 2130837660;
			
			// aapt resource value: 0x7f02009d
			public static int zeno20_grey = 2130837661;
			
			// aapt resource value: 0x7f02009e
			public static int zeno20_sd = 2130837662;
			
			// aapt resource value: 0x7f02009f
			public static int zeno_20_leveling = 2130837663;
			
			// aapt resource value: 0x7f0200a0
			public static int zeno_icon = 2130837664;
			
			// aapt resource value: 0x7f0200a1
			public static int zeno_white_small = 2130837665;
			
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
			
			// aapt resource value: 0x7f0500f7
			public static int CategoryView = 2131034359;
			
			// aapt resource value: 0x7f050053
			public static int CoordSys = 2131034195;
			
			// aapt resource value: 0x7f050052
			public static int CoordSysLabel = 2131034194;
			
			// aapt resource value: 0x7f050072
			public static int Height = 2131034226;
			
			// aapt resource value: 0x7f05004e
			public static int InfoText = 2131034190;
			
			// aapt resource value: 0x7f050097
			public static int Label2D = 2131034263;
			
			// aapt resource value: 0x7f05009a
			public static int Label3D = 2131034266;
			
			// aapt resource value: 0x7f0500e4
			public static int LabelDist = 2131034340;
			
			// aapt resource value: 0x7f05009d
			public static int LabelHeight = 2131034269;
			
			// aapt resource value: 0x7f0500a8
			public static int LabelOffsetAlong = 2131034280;
			
			// aapt resource value: 0x7f0500ab
			public static int LabelOffsetRight = 2131034283;
			
			// aapt resource value: 0x7f05001a
			public static int LabelPeriod = 2131034138;
			
			// aapt resource value: 0x7f0500e1
			public static int LabelTime = 2131034337;
			
			// aapt resource value: 0x7f0500f6
			public static int LowerToolBar = 2131034358;
			
			// aapt resource value: 0x7f050000
			public static int MvvmCrossTagId = 2131034112;
			
			// aapt resource value: 0x7f050001
			public static int MvxBindingTagUnique = 2131034113;
			
			// aapt resource value: 0x7f050096
			public static int TitleAcc = 2131034262;
			
			// aapt resource value: 0x7f050019
			public static int TitleAvg = 2131034137;
			
			// aapt resource value: 0x7f0500a7
			public static int TitleOffsets = 2131034279;
			
			// aapt resource value: 0x7f0500e0
			public static int TitleStrm = 2131034336;
			
			// aapt resource value: 0x7f0500f5
			public static int UpperToolBar = 2131034357;
			
			// aapt resource value: 0x7f050099
			public static int abb2D = 2131034265;
			
			// aapt resource value: 0x7f05009c
			public static int abb3D = 2131034268;
			
			// aapt resource value: 0x7f0500e6
			public static int abbDist = 2131034342;
			
			// aapt resource value: 0x7f0500aa
			public static int abbOffsetAlong = 2131034282;
			
			// aapt resource value: 0x7f0500ad
			public static int abbOffsetRight = 2131034285;
			
			// aapt resource value: 0x7f05001c
			public static int abbPeriod = 2131034140;
			
			// aapt resource value: 0x7f0500e3
			public static int abbTime = 2131034339;
			
			// aapt resource value: 0x7f05001e
			public static int btnCancel = 2131034142;
			
			// aapt resource value: 0x7f050102
			public static int btnNext = 2131034370;
			
			// aapt resource value: 0x7f0500b6
			public static int btnOk = 2131034294;
			
			// aapt resource value: 0x7f050101
			public static int btnPrevious = 2131034369;
			
			// aapt resource value: 0x7f0500a5
			public static int btnRTK = 2131034277;
			
			// aapt resource value: 0x7f0500a6
			public static int btnRTK2 = 2131034278;
			
			// aapt resource value: 0x7f0500d6
			public static int btnSearch = 2131034326;
			
			// aapt resource value: 0x7f0500a4
			public static int btnSettings = 2131034276;
			
			// aapt resource value: 0x7f0500b0
			public static int chbModifyGeometry = 2131034288;
			
			// aapt resource value: 0x7f0500af
			public static int chbUseAsAttribute = 2131034287;
			
			// aapt resource value: 0x7f0500cc
			public static int chbUseNtrip = 2131034316;
			
			// aapt resource value: 0x7f0500bb
			public static int chbUseStationID = 2131034299;
			
			// aapt resource value: 0x7f050076
			public static int containerToolTip = 2131034230;
			
			// aapt resource value: 0x7f050077
			public static int containerToolTipImagesContainer = 2131034231;
			
			// aapt resource value: 0x7f050095
			public static int dataWrapper = 2131034261;
			
			// aapt resource value: 0x7f05002c
			public static int datePicker = 2131034156;
			
			// aapt resource value: 0x7f05002b
			public static int distoConnectProgress = 2131034155;
			
			// aapt resource value: 0x7f050056
			public static int easting = 2131034198;
			
			// aapt resource value: 0x7f050058
			public static int eastingAbbrevation = 2131034200;
			
			// aapt resource value: 0x7f050098
			public static int edit2D = 2131034264;
			
			// aapt resource value: 0x7f05009b
			public static int edit3D = 2131034267;
			
			// aapt resource value: 0x7f0500e5
			public static int editDist = 2131034341;
			
			// aapt resource value: 0x7f05009e
			public static int editHeight = 2131034270;
			
			// aapt resource value: 0x7f0500a9
			public static int editOffsetAlong = 2131034281;
			
			// aapt resource value: 0x7f0500ac
			public static int editOffsetRight = 2131034284;
			
			// aapt resource value: 0x7f05001b
			public static int editPeriod = 2131034139;
			
			// aapt resource value: 0x7f0500e2
			public static int editTime = 2131034338;
			
			// aapt resource value: 0x7f0500fa
			public static int errorMark = 2131034362;
			
			// aapt resource value: 0x7f0500c5
			public static int etAddress = 2131034309;
			
			// aapt resource value: 0x7f050088
			public static int etGeoidSep = 2131034248;
			
			// aapt resource value: 0x7f050003
			public static int etHeight = 2131034115;
			
			// aapt resource value: 0x7f0500b4
			public static int etLoggingRate = 2131034292;
			
			// aapt resource value: 0x7f0500d0
			public static int etMountpoint = 2131034320;
			
			// aapt resource value: 0x7f0500c3
			public static int etName = 2131034307;
			
			// aapt resource value: 0x7f0500cb
			public static int etPassword = 2131034315;
			
			// aapt resource value: 0x7f0500c7
			public static int etPort = 2131034311;
			
			// aapt resource value: 0x7f0500c2
			public static int etProfileDesc = 2131034306;
			
			// aapt resource value: 0x7f0500c0
			public static int etProfileName = 2131034304;
			
			// aapt resource value: 0x7f050041
			public static int etScale = 2131034177;
			
			// aapt resource value: 0x7f0500be
			public static int etStationID = 2131034302;
			
			// aapt resource value: 0x7f05002f
			public static int etTransName = 2131034159;
			
			// aapt resource value: 0x7f0500c9
			public static int etUserId = 2131034313;
			
			// aapt resource value: 0x7f050044
			public static int etX0 = 2131034180;
			
			// aapt resource value: 0x7f05003b
			public static int etXRotation = 2131034171;
			
			// aapt resource value: 0x7f050035
			public static int etXtrans = 2131034165;
			
			// aapt resource value: 0x7f050046
			public static int etY0 = 2131034182;
			
			// aapt resource value: 0x7f05003d
			public static int etYRotation = 2131034173;
			
			// aapt resource value: 0x7f050037
			public static int etYtrans = 2131034167;
			
			// aapt resource value: 0x7f050048
			public static int etZ0 = 2131034184;
			
			// aapt resource value: 0x7f05003f
			public static int etZRotation = 2131034175;
			
			// aapt resource value: 0x7f050039
			public static int etZtrans = 2131034169;
			
			// aapt resource value: 0x7f0500a3
			public static int flipper = 2131034275;
			
			// aapt resource value: 0x7f0500ff
			public static int fragment_container = 2131034367;
			
			// aapt resource value: 0x7f05005b
			public static int gridHeight = 2131034203;
			
			// aapt resource value: 0x7f05005f
			public static int heightAbbrevation = 2131034207;
			
			// aapt resource value: 0x7f0500ec
			public static int ibtnAdd = 2131034348;
			
			// aapt resource value: 0x7f0500ee
			public static int ibtnRemove = 2131034350;
			
			// aapt resource value: 0x7f050094
			public static int imgAntenna = 2131034260;
			
			// aapt resource value: 0x7f0500cf
			public static int imgBtSourceTable = 2131034319;
			
			// aapt resource value: 0x7f0500f1
			public static int imgError = 2131034353;
			
			// aapt resource value: 0x7f050026
			public static int imgItem = 2131034150;
			
			// aapt resource value: 0x7f05008c
			public static int imgSymbol = 2131034252;
			
			// aapt resource value: 0x7f05007a
			public static int imgToolTipCloseCross = 2131034234;
			
			// aapt resource value: 0x7f050078
			public static int imgToolTipToolImage = 2131034232;
			
			// aapt resource value: 0x7f0500a1
			public static int ivAccuracy = 2131034273;
			
			// aapt resource value: 0x7f0500e9
			public static int ivActiveAntenna = 2131034345;
			
			// aapt resource value: 0x7f050022
			public static int ivConnImg = 2131034146;
			
			// aapt resource value: 0x7f05004c
			public static int ivCscsModels = 2131034188;
			
			// aapt resource value: 0x7f05008f
			public static int ivDriverImg = 2131034255;
			
			// aapt resource value: 0x7f050083
			public static int ivGeoidFolder = 2131034243;
			
			// aapt resource value: 0x7f0500e8
			public static int ivRTKConnectionType = 2131034344;
			
			// aapt resource value: 0x7f0500a2
			public static int ivSatellites = 2131034274;
			
			// aapt resource value: 0x7f0500a0
			public static int ivSolutionType = 2131034272;
			
			// aapt resource value: 0x7f050025
			public static int ivSymbol = 2131034149;
			
			// aapt resource value: 0x7f050054
			public static int labelEastingReadOnly = 2131034196;
			
			// aapt resource value: 0x7f05005d
			public static int labelGridHeightReadOnly = 2131034205;
			
			// aapt resource value: 0x7f050059
			public static int labelNorthingReadOnly = 2131034201;
			
			// aapt resource value: 0x7f050061
			public static int latitude = 2131034209;
			
			// aapt resource value: 0x7f050062
			public static int latitudeDegree = 2131034210;
			
			// aapt resource value: 0x7f050064
			public static int latitudeDegreeSign = 2131034212;
			
			// aapt resource value: 0x7f050067
			public static int latitudeDirection = 2131034215;
			
			// aapt resource value: 0x7f050074
			public static int latitudeHeight = 2131034228;
			
			// aapt resource value: 0x7f050063
			public static int latitudeMinute = 2131034211;
			
			// aapt resource value: 0x7f050066
			public static int latitudeMinuteSign = 2131034214;
			
			// aapt resource value: 0x7f050065
			public static int latitudeSecond = 2131034213;
			
			// aapt resource value: 0x7f050068
			public static int latitudeSecondSign = 2131034216;
			
			// aapt resource value: 0x7f0500f4
			public static int layoutBaseCustomizing = 2131034356;
			
			// aapt resource value: 0x7f050012
			public static int layoutConfig = 2131034130;
			
			// aapt resource value: 0x7f05000c
			public static int layoutFirmware = 2131034124;
			
			// aapt resource value: 0x7f0500d7
			public static int layoutGroup1 = 2131034327;
			
			// aapt resource value: 0x7f050006
			public static int layoutName = 2131034118;
			
			// aapt resource value: 0x7f0500f3
			public static int layoutParentCustomizing = 2131034355;
			
			// aapt resource value: 0x7f050017
			public static int layoutSE = 2131034135;
			
			// aapt resource value: 0x7f050016
			public static int layoutST = 2131034134;
			
			// aapt resource value: 0x7f05000f
			public static int layoutSerialNum = 2131034127;
			
			// aapt resource value: 0x7f0500ef
			public static int layoutStatus = 2131034351;
			
			// aapt resource value: 0x7f050009
			public static int layoutType = 2131034121;
			
			// aapt resource value: 0x7f0500b7
			public static int layoutWizButtons = 2131034295;
			
			// aapt resource value: 0x7f05006b
			public static int longitude = 2131034219;
			
			// aapt resource value: 0x7f050069
			public static int longitudeDegree = 2131034217;
			
			// aapt resource value: 0x7f05006d
			public static int longitudeDegreeSign = 2131034221;
			
			// aapt resource value: 0x7f050070
			public static int longitudeDirection = 2131034224;
			
			// aapt resource value: 0x7f05006c
			public static int longitudeMinute = 2131034220;
			
			// aapt resource value: 0x7f05006f
			public static int longitudeMinuteSign = 2131034223;
			
			// aapt resource value: 0x7f05006e
			public static int longitudeSecond = 2131034222;
			
			// aapt resource value: 0x7f050071
			public static int longitudeSecondSign = 2131034225;
			
			// aapt resource value: 0x7f0500d5
			public static int lvAntennas = 2131034325;
			
			// aapt resource value: 0x7f0500bc
			public static int lvBaseStation = 2131034300;
			
			// aapt resource value: 0x7f050027
			public static int lvCoordSystems = 2131034151;
			
			// aapt resource value: 0x7f05002a
			public static int lvDataSources = 2131034154;
			
			// aapt resource value: 0x7f0500eb
			public static int lvFeatures = 2131034347;
			
			// aapt resource value: 0x7f0500b1
			public static int lvItems = 2131034289;
			
			// aapt resource value: 0x7f0500d2
			public static int lvProfiles = 2131034322;
			
			// aapt resource value: 0x7f0500dc
			public static int lvSensors = 2131034332;
			
			// aapt resource value: 0x7f0500b5
			public static int lvServers = 2131034293;
			
			// aapt resource value: 0x7f050018
			public static int lvSettings = 2131034136;
			
			// aapt resource value: 0x7f05004d
			public static int lvTransformations = 2131034189;
			
			// aapt resource value: 0x7f05009f
			public static int mainContainer = 2131034271;
			
			// aapt resource value: 0x7f0500f8
			public static int movementLayer = 2131034360;
			
			// aapt resource value: 0x7f050057
			public static int northing = 2131034199;
			
			// aapt resource value: 0x7f05005c
			public static int northingAbbrevation = 2131034204;
			
			// aapt resource value: 0x7f0500b8
			public static int okcancelDivider = 2131034296;
			
			// aapt resource value: 0x7f0500d1
			public static int pager = 2131034321;
			
			// aapt resource value: 0x7f0500da
			public static int pbSearching = 2131034330;
			
			// aapt resource value: 0x7f0500b9
			public static int progressBar = 2131034297;
			
			// aapt resource value: 0x7f0500f0
			public static int progressBar1 = 2131034352;
			
			// aapt resource value: 0x7f0500ba
			public static int progressCircle = 2131034298;
			
			// aapt resource value: 0x7f050081
			public static int rbtGeoidFile = 2131034241;
			
			// aapt resource value: 0x7f05007f
			public static int rbtGeoidNone = 2131034239;
			
			// aapt resource value: 0x7f050089
			public static int rbtGeoidPredef = 2131034249;
			
			// aapt resource value: 0x7f050087
			public static int rbtGeoidSep = 2131034247;
			
			// aapt resource value: 0x7f050024
			public static int rbtSelection = 2131034148;
			
			// aapt resource value: 0x7f050049
			public static int rlCscsOptions = 2131034185;
			
			// aapt resource value: 0x7f050005
			public static int rlDialogButtonHolder = 2131034117;
			
			// aapt resource value: 0x7f0500db
			public static int rlDlgButtonHolder = 2131034331;
			
			// aapt resource value: 0x7f0500d4
			public static int rlEdit = 2131034324;
			
			// aapt resource value: 0x7f05007d
			public static int rlGeoidOptions = 2131034237;
			
			// aapt resource value: 0x7f05008b
			public static int rlInfo = 2131034251;
			
			// aapt resource value: 0x7f0500b2
			public static int rlMain = 2131034290;
			
			// aapt resource value: 0x7f0500cd
			public static int rlMountpointInfo = 2131034317;
			
			// aapt resource value: 0x7f0500fd
			public static int rlTitle = 2131034365;
			
			// aapt resource value: 0x7f050042
			public static int rlTransParamMolodensky = 2131034178;
			
			// aapt resource value: 0x7f050029
			public static int sbValue = 2131034153;
			
			// aapt resource value: 0x7f05007b
			public static int scrollTextContainer = 2131034235;
			
			// aapt resource value: 0x7f05008e
			public static int sensorInfo = 2131034254;
			
			// aapt resource value: 0x7f0500de
			public static int sepCategory = 2131034334;
			
			// aapt resource value: 0x7f05001d
			public static int seperator1 = 2131034141;
			
			// aapt resource value: 0x7f050100
			public static int seperator2 = 2131034368;
			
			// aapt resource value: 0x7f0500df
			public static int settingItemSeperator = 2131034335;
			
			// aapt resource value: 0x7f050031
			public static int spinTransTypes = 2131034161;
			
			// aapt resource value: 0x7f05001f
			public static int spinner_datatype = 2131034143;
			
			// aapt resource value: 0x7f0500ae
			public static int spnUnits = 2131034286;
			
			// aapt resource value: 0x7f050075
			public static int svContainer = 2131034229;
			
			// aapt resource value: 0x7f05002d
			public static int svParams = 2131034157;
			
			// aapt resource value: 0x7f0500f9
			public static int textToValidate = 2131034361;
			
			// aapt resource value: 0x7f050079
			public static int textTooltipToolName = 2131034233;
			
			// aapt resource value: 0x7f0500f2
			public static int timePicker = 2131034354;
			
			// aapt resource value: 0x7f050051
			public static int title = 2131034193;
			
			// aapt resource value: 0x7f050055
			public static int titleEasting = 2131034197;
			
			// aapt resource value: 0x7f05005e
			public static int titleGridHeight = 2131034206;
			
			// aapt resource value: 0x7f050073
			public static int titleHeight = 2131034227;
			
			// aapt resource value: 0x7f05005a
			public static int titleNorthing = 2131034202;
			
			// aapt resource value: 0x7f050060
			public static int titlelatitude = 2131034208;
			
			// aapt resource value: 0x7f05006a
			public static int titlelongitude = 2131034218;
			
			// aapt resource value: 0x7f0500e7
			public static int tvAccuracy = 2131034343;
			
			// aapt resource value: 0x7f0500c4
			public static int tvAddress = 2131034308;
			
			// aapt resource value: 0x7f0500bd
			public static int tvBaseStationID = 2131034301;
			
			// aapt resource value: 0x7f0500dd
			public static int tvCategoryName = 2131034333;
			
			// aapt resource value: 0x7f050013
			public static int tvConfig = 2131034131;
			
			// aapt resource value: 0x7f050014
			public static int tvConfigVal = 2131034132;
			
			// aapt resource value: 0x7f050091
			public static int tvConnStatus = 2131034257;
			
			// aapt resource value: 0x7f050085
			public static int tvDescription = 2131034245;
			
			// aapt resource value: 0x7f0500d8
			public static int tvDevices = 2131034328;
			
			// aapt resource value: 0x7f05000d
			public static int tvFirmware = 2131034125;
			
			// aapt resource value: 0x7f05000e
			public static int tvFirmwareVal = 2131034126;
			
			// aapt resource value: 0x7f05004b
			public static int tvGeoidFile = 2131034187;
			
			// aapt resource value: 0x7f05004a
			public static int tvGeoidFileHeading = 2131034186;
			
			// aapt resource value: 0x7f050084
			public static int tvGeoidFileLabel = 2131034244;
			
			// aapt resource value: 0x7f05008d
			public static int tvHeading = 2131034253;
			
			// aapt resource value: 0x7f050004
			public static int tvHeight = 2131034116;
			
			// aapt resource value: 0x7f050023
			public static int tvInfo = 2131034147;
			
			// aapt resource value: 0x7f0500ce
			public static int tvMountpoint = 2131034318;
			
			// aapt resource value: 0x7f0500d3
			public static int tvMountpt = 2131034323;
			
			// aapt resource value: 0x7f050002
			public static int tvMsg = 2131034114;
			
			// aapt resource value: 0x7f050007
			public static int tvName = 2131034119;
			
			// aapt resource value: 0x7f050008
			public static int tvNameVal = 2131034120;
			
			// aapt resource value: 0x7f050015
			public static int tvPPP = 2131034133;
			
			// aapt resource value: 0x7f0500ca
			public static int tvPassword = 2131034314;
			
			// aapt resource value: 0x7f0500c6
			public static int tvPort = 2131034310;
			
			// aapt resource value: 0x7f0500c1
			public static int tvProfileDesc = 2131034305;
			
			// aapt resource value: 0x7f0500bf
			public static int tvProfileName = 2131034303;
			
			// aapt resource value: 0x7f0500b3
			public static int tvRateLabel = 2131034291;
			
			// aapt resource value: 0x7f0500ea
			public static int tvSatCount = 2131034346;
			
			// aapt resource value: 0x7f050040
			public static int tvScale = 2131034176;
			
			// aapt resource value: 0x7f0500d9
			public static int tvSearching = 2131034329;
			
			// aapt resource value: 0x7f050090
			public static int tvSensorName = 2131034256;
			
			// aapt resource value: 0x7f050010
			public static int tvSerialNum = 2131034128;
			
			// aapt resource value: 0x7f050011
			public static int tvSerialNumVal = 2131034129;
			
			// aapt resource value: 0x7f050092
			public static int tvText1 = 2131034258;
			
			// aapt resource value: 0x7f050093
			public static int tvText2 = 2131034259;
			
			// aapt resource value: 0x7f0500fe
			public static int tvTitle = 2131034366;
			
			// aapt resource value: 0x7f050033
			public static int tvTransDir = 2131034163;
			
			// aapt resource value: 0x7f05002e
			public static int tvTransName = 2131034158;
			
			// aapt resource value: 0x7f050032
			public static int tvTransParams = 2131034162;
			
			// aapt resource value: 0x7f050030
			public static int tvTransType = 2131034160;
			
			// aapt resource value: 0x7f05000a
			public static int tvType = 2131034122;
			
			// aapt resource value: 0x7f05000b
			public static int tvTypeVal = 2131034123;
			
			// aapt resource value: 0x7f0500c8
			public static int tvUserId = 2131034312;
			
			// aapt resource value: 0x7f050028
			public static int tvValue = 2131034152;
			
			// aapt resource value: 0x7f050043
			public static int tvX0 = 2131034179;
			
			// aapt resource value: 0x7f05003a
			public static int tvXRotation = 2131034170;
			
			// aapt resource value: 0x7f050034
			public static int tvXTrans = 2131034164;
			
			// aapt resource value: 0x7f050045
			public static int tvY0 = 2131034181;
			
			// aapt resource value: 0x7f05003c
			public static int tvYRotation = 2131034172;
			
			// aapt resource value: 0x7f050036
			public static int tvYTrans = 2131034166;
			
			// aapt resource value: 0x7f050047
			public static int tvZ0 = 2131034183;
			
			// aapt resource value: 0x7f05003e
			public static int tvZRotation = 2131034174;
			
			// aapt resource value: 0x7f050038
			public static int tvZTrans = 2131034168;
			
			// aapt resource value: 0x7f050050
			public static int txtAfterProgressCircle = 2131034192;
			
			// aapt resource value: 0x7f050021
			public static int txtBeforeProgressCircle = 2131034145;
			
			// aapt resource value: 0x7f05007c
			public static int txtToolTipText = 2131034236;
			
			// aapt resource value: 0x7f050020
			public static int txtTopInfo = 2131034144;
			
			// aapt resource value: 0x7f0500ed
			public static int vArrow = 2131034349;
			
			// aapt resource value: 0x7f05008a
			public static int vPadding = 2131034250;
			
			// aapt resource value: 0x7f0500fb
			public static int validationMessage = 2131034363;
			
			// aapt resource value: 0x7f05007e
			public static int vgContent = 2131034238;
			
			// aapt resource value: 0x7f050080
			public static int vgGeoidFile = 2131034240;
			
			// aapt resource value: 0x7f050082
			public static int vgGeoidFileInfo = 2131034242;
			
			// aapt resource value: 0x7f050086
			public static int vgGeoidSep = 2131034246;
			
			// aapt resource value: 0x7f0500fc
			public static int webbrowser = 2131034364;
			
			// aapt resource value: 0x7f05004f
			public static int widthTest = 2131034191;
			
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
			public static int antenna_height = 2130903041;
			
			// aapt resource value: 0x7f030002
			public static int antenna_info = 2130903042;
			
			// aapt resource value: 0x7f030003
			public static int antenna_settings_view = 2130903043;
			
			// aapt resource value: 0x7f030004
			public static int averaging_dialog = 2130903044;
			
			// aapt resource value: 0x7f030005
			public static int cancel_button = 2130903045;
			
			// aapt resource value: 0x7f030006
			public static int clickable_list = 2130903046;
			
			// aapt resource value: 0x7f030007
			public static int compass_calibration_view = 2130903047;
			
			// aapt resource value: 0x7f030008
			public static int confirmation_dialog = 2130903048;
			
			// aapt resource value: 0x7f030009
			public static int coordinate_system_info = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public static int coordinate_system_item = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public static int coordinate_system_selection = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public static int cutoff_angle = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public static int datalist_view = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public static int datepicker_dialog = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public static int datum_transformation_edit = 2130903055;
			
			// aapt resource value: 0x7f030010
			public static int datum_transformation_selection = 2130903056;
			
			// aapt resource value: 0x7f030011
			public static int dc_choose_position = 2130903057;
			
			// aapt resource value: 0x7f030012
			public static int dc_choose_setup = 2130903058;
			
			// aapt resource value: 0x7f030013
			public static int dc_measure_height = 2130903059;
			
			// aapt resource value: 0x7f030014
			public static int dc_nivel = 2130903060;
			
			// aapt resource value: 0x7f030015
			public static int dc_orientation = 2130903061;
			
			// aapt resource value: 0x7f030016
			public static int dc_pole_measure_height = 2130903062;
			
			// aapt resource value: 0x7f030017
			public static int disto_connect_dialog = 2130903063;
			
			// aapt resource value: 0x7f030018
			public static int enter_coordinates_dialog = 2130903064;
			
			// aapt resource value: 0x7f030019
			public static int entertext = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public static int fragment_tooltip = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public static int generic_settings_view = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public static int geoid_selection = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public static int internet_connection_error_view = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public static int item_activatable = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public static int item_checkable = 2130903071;
			
			// aapt resource value: 0x7f030020
			public static int item_checkbox = 2130903072;
			
			// aapt resource value: 0x7f030021
			public static int item_checkbox_right = 2130903073;
			
			// aapt resource value: 0x7f030022
			public static int item_navigable = 2130903074;
			
			// aapt resource value: 0x7f030023
			public static int item_radio = 2130903075;
			
			// aapt resource value: 0x7f030024
			public static int item_radio_slntype = 2130903076;
			
			// aapt resource value: 0x7f030025
			public static int item_selectable = 2130903077;
			
			// aapt resource value: 0x7f030026
			public static int item_selectable_noprop = 2130903078;
			
			// aapt resource value: 0x7f030027
			public static int item_selectable_simple = 2130903079;
			
			// aapt resource value: 0x7f030028
			public static int item_selectable_simple_no_desc = 2130903080;
			
			// aapt resource value: 0x7f030029
			public static int item_selectable_with_image = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public static int item_selection_dialog = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public static int item_sensor = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public static int item_settings = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public static int item_settings_with_image = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public static int license_key_edit = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public static int license_overview_view = 2130903087;
			
			// aapt resource value: 0x7f030030
			public static int limits_dialog = 2130903088;
			
			// aapt resource value: 0x7f030031
			public static int location_service_notification = 2130903089;
			
			// aapt resource value: 0x7f030032
			public static int measurement_device_capabilities = 2130903090;
			
			// aapt resource value: 0x7f030033
			public static int measurement_device_position_offsets = 2130903091;
			
			// aapt resource value: 0x7f030034
			public static int measurement_value_definiton = 2130903092;
			
			// aapt resource value: 0x7f030035
			public static int multiple_selection_dialog_view = 2130903093;
			
			// aapt resource value: 0x7f030036
			public static int nmea_logging_rate = 2130903094;
			
			// aapt resource value: 0x7f030037
			public static int nmea_settings_view = 2130903095;
			
			// aapt resource value: 0x7f030038
			public static int ntrip_properties_view = 2130903096;
			
			// aapt resource value: 0x7f030039
			public static int ok_button = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public static int ok_cancel_button = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public static int oneline_item_with_image = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public static int progress_indicator_dialog = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public static int radio_basestation = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public static int rtk_correction_settings_view = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public static int rtk_new_profile = 2130903103;
			
			// aapt resource value: 0x7f030040
			public static int rtk_ntrip_server = 2130903104;
			
			// aapt resource value: 0x7f030041
			public static int rtk_ntrip_servers = 2130903105;
			
			// aapt resource value: 0x7f030042
			public static int rtk_profile_properties_view = 2130903106;
			
			// aapt resource value: 0x7f030043
			public static int rtk_profile_wizard = 2130903107;
			
			// aapt resource value: 0x7f030044
			public static int rtk_profiles_view = 2130903108;
			
			// aapt resource value: 0x7f030045
			public static int rtk_select_mountpoint = 2130903109;
			
			// aapt resource value: 0x7f030046
			public static int rtk_select_profile_type = 2130903110;
			
			// aapt resource value: 0x7f030047
			public static int sbas_item_autoconnect = 2130903111;
			
			// aapt resource value: 0x7f030048
			public static int search_bt_device_view = 2130903112;
			
			// aapt resource value: 0x7f030049
			public static int selection_dialog_view = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public static int sensor_search_view = 2130903114;
			
			// aapt resource value: 0x7f03004b
			public static int setting_category_view = 2130903115;
			
			// aapt resource value: 0x7f03004c
			public static int setting_item_seperator = 2130903116;
			
			// aapt resource value: 0x7f03004d
			public static int settings_group = 2130903117;
			
			// aapt resource value: 0x7f03004e
			public static int settings_item = 2130903118;
			
			// aapt resource value: 0x7f03004f
			public static int settings_item_plain = 2130903119;
			
			// aapt resource value: 0x7f030050
			public static int single_selection_dialog_view = 2130903120;
			
			// aapt resource value: 0x7f030051
			public static int smb_credentials_dialog = 2130903121;
			
			// aapt resource value: 0x7f030052
			public static int smb_host_search_view = 2130903122;
			
			// aapt resource value: 0x7f030053
			public static int spatial_reference = 2130903123;
			
			// aapt resource value: 0x7f030054
			public static int spinner_item = 2130903124;
			
			// aapt resource value: 0x7f030055
			public static int spinner_item_small = 2130903125;
			
			// aapt resource value: 0x7f030056
			public static int spinner_selected_item = 2130903126;
			
			// aapt resource value: 0x7f030057
			public static int streaming_dialog = 2130903127;
			
			// aapt resource value: 0x7f030058
			public static int survey_statusbar = 2130903128;
			
			// aapt resource value: 0x7f030059
			public static int tagview = 2130903129;
			
			// aapt resource value: 0x7f03005a
			public static int tagview_item = 2130903130;
			
			// aapt resource value: 0x7f03005b
			public static int task_tracker_view = 2130903131;
			
			// aapt resource value: 0x7f03005c
			public static int timepicker_dialog = 2130903132;
			
			// aapt resource value: 0x7f03005d
			public static int toolbar_customizing = 2130903133;
			
			// aapt resource value: 0x7f03005e
			public static int two_line_list_item = 2130903134;
			
			// aapt resource value: 0x7f03005f
			public static int validatable_edittext = 2130903135;
			
			// aapt resource value: 0x7f030060
			public static int validatable_edittext_decimal = 2130903136;
			
			// aapt resource value: 0x7f030061
			public static int validation_message = 2130903137;
			
			// aapt resource value: 0x7f030062
			public static int web_browser_view = 2130903138;
			
			// aapt resource value: 0x7f030063
			public static int wizard_view = 2130903139;
			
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
			
			// aapt resource value: 0x7f060026
			public static int InfoCounterBubble = 2131099686;
			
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
			
			// aapt resource value: 0x7f060025
			public static int SensorSettingsItemBox = 2131099685;
			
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
			
			// aapt resource value: 0x7f060022
			public static int WizardHeading1 = 2131099682;
			
			// aapt resource value: 0x7f060023
			public static int WizardHeading2 = 2131099683;
			
			// aapt resource value: 0x7f060024
			public static int WizardHeadingDivider = 2131099684;
			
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
			
			// aapt resource value: { 0x7f010007,0x7f010008,0x7f010009,0x7f01000a }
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
			
			// aapt resource value: { 0x7f010000,0x7f010001 }
			public static int[] MvxBinding = new int[] {
					2130771968,
					2130771969};
			
			// aapt resource value: 0
			public static int MvxBinding_MvxBind = 0;
			
			// aapt resource value: 1
			public static int MvxBinding_MvxLang = 1;
			
			// aapt resource value: { 0x7f010002 }
			public static int[] MvxControl = new int[] {
					2130771970};
			
			// aapt resource value: 0
			public static int MvxControl_MvxTemplate = 0;
			
			// aapt resource value: { 0x7f010005 }
			public static int[] MvxExpandableListView = new int[] {
					2130771973};
			
			// aapt resource value: 0
			public static int MvxExpandableListView_MvxGroupItemTemplate = 0;
			
			// aapt resource value: { 0x7f010006 }
			public static int[] MvxImageView = new int[] {
					2130771974};
			
			// aapt resource value: 0
			public static int MvxImageView_MvxSource = 0;
			
			// aapt resource value: { 0x7f010003,0x7f010004 }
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
