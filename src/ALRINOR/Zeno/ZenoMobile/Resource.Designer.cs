#pragma warning disable 1591

namespace ALRINOR.Zeno.ZenoMobile {
	
	
	/// <summary>
	///  Maps external, static resources, such as images, layouts, or strings.
	/// </summary>
	public partial class Resource {
		
		public Resource() {
		}
		
		public partial class Animation {
			
			public const int pull_in_left = 2130968576;
			
			public const int pull_in_right = 2130968577;
			
			public const int push_out_left = 2130968578;
			
			public const int push_out_right = 2130968579;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
			
			public const int slide_in_left = 2130968580;
			
			public const int slide_in_right = 2130968581;
			
			public const int slide_out_left = 2130968582;
			
			public const int slide_out_right = 2130968583;
		}
		
		public partial class Attribute {
			
			public const int MvxBind = 2130771968;
			
			public const int MvxDropDownItemTemplate = 2130771972;
			
			public const int MvxGroupItemTemplate = 2130771973;
			
			public const int MvxItemTemplate = 2130771971;
			
			public const int MvxLang = 2130771969;
			
			public const int MvxSource = 2130771974;
			
			public const int MvxTemplate = 2130771970;
			
			public const int numberOfDecimals = 2130771975;
			
			public const int numberOfPreDecimals = 2130771976;
			
			public const int signed = 2130771977;
			
			public const int value = 2130771978;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int about = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int action_about = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int action_about_light = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int action_accept_dark = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int action_accept_light = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int action_add_dark = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int action_cancel_dark = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int action_cancel_light = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int action_delete_dark = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int action_edit_dark = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int action_edit_light = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int action_remove = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int active_features_background = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int active_features_background_title = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int add_data = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int addcontent_dark = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int addcontent_light = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int antenna_height = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int arrow_green_down = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int arrow_green_ground_down = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int arrow_green_ground_up = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int arrow_green_left = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int arrow_green_right = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int arrow_green_up = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int arrow_red_down = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int arrow_red_ground_down = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int arrow_red_ground_up = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int arrow_red_left = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int arrow_red_right = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int arrow_red_up = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int attributes = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int autocad_sym100_pin_circle_square = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int autocad_sym2_plus = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int autocad_sym32_dot_circle = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int autocad_sym33_circle = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int autocad_sym34_plus_circle = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int autocad_sym35_cross_circle = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int autocad_sym36_pin_circle = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int autocad_sym3_cross = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int autocad_sym4_pin = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int autocad_sym64_dot_square = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int autocad_sym65_square = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int autocad_sym66_plus_square = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int autocad_sym67_cross_square = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int autocad_sym68_pin_square = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int autocad_sym96_dot_circle_square = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int autocad_sym97_circle_square = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int autocad_sym98_plus_circle_square = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int autocad_sym99_cross_circle_square = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int bluetooth = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int bluetooth_connected = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int bottom_border = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int btn_add_feature = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int btn_minus = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int btn_plus = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int btn_plus_dark = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int btn_plus_tagview = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int btn_radio_off_holo_light = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int btn_remove_feature = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int button_main = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int button_main2 = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int caption_wms = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int circular_progress_bar = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int circular_progress_bar_indeterminate = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int Close = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int closing_cross = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int compass_arrow = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int coordinate_system = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int cutoff_angle = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int disto_s910_and_zeno20_in_holder = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int disto_s910_level_step1 = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int disto_s910_level_step2 = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int disto_s910_level_step3 = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int disto_s910_measure_buttons = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int disto_s910_measuring_pole_tape = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int disto_s910_nivel_tool = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int disto_s910_on_map_green = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int disto_s910_on_map_green_handSized = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int disto_s910_on_map_red = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int disto_s910_on_map_red_hand = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int disto_s910_on_map_red_handSized = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int disto_s910_onpole = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int disto_s910_ontri = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int disto_settings = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int downloads_folder = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int drawer_del_project = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int drawer_grip = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int drawer_handle = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int drawer_new_project = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int drawer_new_project_light = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int drawer_open_project = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int drawer_settings = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int drawer_toc = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public const int drop_shadow_light = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public const int drop_shadow_light_default = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public const int drop_shadow_light_pressed = 2130837599;
			
			// aapt resource value: 0x7f020060
			public const int drop_shadow_light_selected = 2130837600;
			
			// aapt resource value: 0x7f020061
			public const int dropbox = 2130837601;
			
			// aapt resource value: 0x7f020062
			public const int editor_digitize_point = 2130837602;
			
			// aapt resource value: 0x7f020063
			public const int editor_move_vertex = 2130837603;
			
			// aapt resource value: 0x7f020064
			public const int Exlamation = 2130837604;
			
			// aapt resource value: 0x7f020065
			public const int Exlamation_red = 2130837605;
			
			// aapt resource value: 0x7f020066
			public const int folder_general = 2130837606;
			
			// aapt resource value: 0x7f020067
			public const int gnss_rtk_dialup = 2130837607;
			
			// aapt resource value: 0x7f020068
			public const int gnss_rtk_internet = 2130837608;
			
			// aapt resource value: 0x7f020069
			public const int gnss_rtk_radio = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public const int gnss_rtk_sbas = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public const int gnss_solution_type_code = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public const int gnss_solution_type_code_black = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public const int gnss_solution_type_code_s = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public const int gnss_solution_type_code_white = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public const int gnss_solution_type_navigated = 2130837615;
			
			// aapt resource value: 0x7f020070
			public const int gnss_solution_type_navigated_black = 2130837616;
			
			// aapt resource value: 0x7f020071
			public const int gnss_solution_type_navigated_s = 2130837617;
			
			// aapt resource value: 0x7f020072
			public const int gnss_solution_type_navigated_white = 2130837618;
			
			// aapt resource value: 0x7f020073
			public const int gnss_solution_type_nopos = 2130837619;
			
			// aapt resource value: 0x7f020074
			public const int gnss_solution_type_nopos_black = 2130837620;
			
			// aapt resource value: 0x7f020075
			public const int gnss_solution_type_nopos_s = 2130837621;
			
			// aapt resource value: 0x7f020076
			public const int gnss_solution_type_nopos_white = 2130837622;
			
			// aapt resource value: 0x7f020077
			public const int gnss_solution_type_phase = 2130837623;
			
			// aapt resource value: 0x7f020078
			public const int gnss_solution_type_phase_black = 2130837624;
			
			// aapt resource value: 0x7f020079
			public const int gnss_solution_type_phase_s = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public const int gnss_solution_type_phase_white = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public const int grid_item_background_border = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public const int ic_action_warning = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public const int ic_camera = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public const int ic_camera_black = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public const int ic_camera_grey = 2130837631;
			
			// aapt resource value: 0x7f020080
			public const int ic_camera_white = 2130837632;
			
			// aapt resource value: 0x7f020081
			public const int ic_folder_and_pen_dark = 2130837633;
			
			// aapt resource value: 0x7f020082
			public const int ic_globe_light = 2130837634;
			
			// aapt resource value: 0x7f020083
			public const int ic_help = 2130837635;
			
			// aapt resource value: 0x7f020084
			public const int ic_input_get = 2130837636;
			
			// aapt resource value: 0x7f020085
			public const int ic_licensing_dark = 2130837637;
			
			// aapt resource value: 0x7f020086
			public const int ic_licensing_light = 2130837638;
			
			// aapt resource value: 0x7f020087
			public const int ic_measure_gps_hand = 2130837639;
			
			// aapt resource value: 0x7f020088
			public const int ic_menu_archive = 2130837640;
			
			// aapt resource value: 0x7f020089
			public const int ic_menu_back = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public const int ic_menu_back_light = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public const int ic_menu_gallery = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public const int ic_menu_points_dark = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public const int ic_menu_points_light = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public const int ic_menu_refresh_dark = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public const int ic_menu_upload = 2130837647;
			
			// aapt resource value: 0x7f020090
			public const int ic_minus_black = 2130837648;
			
			// aapt resource value: 0x7f020091
			public const int ic_minus_grey = 2130837649;
			
			// aapt resource value: 0x7f020092
			public const int ic_new_project_light = 2130837650;
			
			// aapt resource value: 0x7f020093
			public const int ic_plus_black = 2130837651;
			
			// aapt resource value: 0x7f020094
			public const int ic_plus_grey = 2130837652;
			
			// aapt resource value: 0x7f020095
			public const int Icon = 2130837653;
			
			// aapt resource value: 0x7f020096
			public const int info_counter = 2130837654;
			
			// aapt resource value: 0x7f020097
			public const int item_background = 2130837655;
			
			// aapt resource value: 0x7f020098
			public const int layer_extent = 2130837656;
			
			// aapt resource value: 0x7f020099
			public const int layer_hexagon = 2130837657;
			
			// aapt resource value: 0x7f02009a
			public const int layer_osm = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public const int layer_wms = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public const int list_gg02plus_color = 2130837660;
			
			// aapt resource value: 0x7f02009d
			public const int list_gg03_color = 2130837661;
			
			// aapt resource value: 0x7f02009e
			public const int map_northarrow = 2130837662;
			
			// aapt resource value: 0x7f02009f
			public const int navigation_cancel = 2130837663;
			
			// aapt resource value: 0x7f0200a0
			public const int navigation_cancel_light = 2130837664;
			
			// aapt resource value: 0x7f0200a1
			public const int navigation_info_background = 2130837665;
			
			// aapt resource value: 0x7f0200a2
			public const int new_feature_class = 2130837666;
			
			// aapt resource value: 0x7f0200a3
			public const int nmea_antenna = 2130837667;
			
			// aapt resource value: 0x7f0200a4
			public const int notification_background = 2130837668;
			
			// aapt resource value: 0x7f0200a5
			public const int notification_background_title = 2130837669;
			
			// aapt resource value: 0x7f0200a6
			public const int notification_button = 2130837670;
			
			// aapt resource value: 0x7f0200a7
			public const int notification_zeno_white = 2130837671;
			
			// aapt resource value: 0x7f0200a8
			public const int Open = 2130837672;
			
			// aapt resource value: 0x7f0200a9
			public const int pause = 2130837673;
			
			// aapt resource value: 0x7f0200aa
			public const int project_external = 2130837674;
			
			// aapt resource value: 0x7f0200ab
			public const int project_folder = 2130837675;
			
			// aapt resource value: 0x7f0200ac
			public const int project_internal = 2130837676;
			
			// aapt resource value: 0x7f0200ad
			public const int project_management_dark = 2130837677;
			
			// aapt resource value: 0x7f0200ae
			public const int project_new_light = 2130837678;
			
			// aapt resource value: 0x7f0200af
			public const int properties_button = 2130837679;
			
			// aapt resource value: 0x7f0200b0
			public const int Question = 2130837680;
			
			// aapt resource value: 0x7f0200b1
			public const int raster_data = 2130837681;
			
			// aapt resource value: 0x7f0200b2
			public const int reset_antenna = 2130837682;
			
			// aapt resource value: 0x7f0200b3
			public const int right_bottom_corner = 2130837683;
			
			// aapt resource value: 0x7f0200b4
			public const int rtk_arrow = 2130837684;
			
			// aapt resource value: 0x7f0200b5
			public const int rtk_beacon = 2130837685;
			
			// aapt resource value: 0x7f0200b6
			public const int rtk_internet = 2130837686;
			
			// aapt resource value: 0x7f0200b7
			public const int rtk_radio = 2130837687;
			
			// aapt resource value: 0x7f0200b8
			public const int rtk_sbas = 2130837688;
			
			// aapt resource value: 0x7f0200b9
			public const int sd = 2130837689;
			
			// aapt resource value: 0x7f0200ba
			public const int server = 2130837690;
			
			// aapt resource value: 0x7f0200bb
			public const int settings = 2130837691;
			
			// aapt resource value: 0x7f0200bc
			public const int settings_antenna = 2130837692;
			
			// aapt resource value: 0x7f0200bd
			public const int settings_coord_system = 2130837693;
			
			// aapt resource value: 0x7f0200be
			public const int settings_nmea = 2130837694;
			
			// aapt resource value: 0x7f0200bf
			public const int settings_quality = 2130837695;
			
			// aapt resource value: 0x7f0200c0
			public const int settings_rtk = 2130837696;
			
			// aapt resource value: 0x7f0200c1
			public const int settings_unit = 2130837697;
			
			// aapt resource value: 0x7f0200c2
			public const int settings_white = 2130837698;
			
			// aapt resource value: 0x7f0200c3
			public const int shared_folder_light = 2130837699;
			
			// aapt resource value: 0x7f0200c4
			public const int slnType_code = 2130837700;
			
			// aapt resource value: 0x7f0200c5
			public const int slnType_navigated = 2130837701;
			
			// aapt resource value: 0x7f0200c6
			public const int slnType_phase = 2130837702;
			
			// aapt resource value: 0x7f0200c7
			public const int sourcetable = 2130837703;
			
			// aapt resource value: 0x7f0200c8
			public const int spinner_48_inner_holo = 2130837704;
			
			// aapt resource value: 0x7f0200c9
			public const int splash_background = 2130837705;
			
			// aapt resource value: 0x7f0200ca
			public const int splash_background_beta = 2130837706;
			
			// aapt resource value: 0x7f0200cb
			public const int splash_beta = 2130837707;
			
			// aapt resource value: 0x7f0200cc
			public const int splash_bottom = 2130837708;
			
			// aapt resource value: 0x7f0200cd
			public const int splash_center = 2130837709;
			
			// aapt resource value: 0x7f0200ce
			public const int splash_screen = 2130837710;
			
			// aapt resource value: 0x7f0200cf
			public const int splash_screen_beta = 2130837711;
			
			// aapt resource value: 0x7f0200d0
			public const int status_antenna_gg03 = 2130837712;
			
			// aapt resource value: 0x7f0200d1
			public const int status_battery_level_01 = 2130837713;
			
			// aapt resource value: 0x7f0200d2
			public const int status_battery_level_02 = 2130837714;
			
			// aapt resource value: 0x7f0200d3
			public const int status_battery_level_03 = 2130837715;
			
			// aapt resource value: 0x7f0200d4
			public const int status_battery_level_04 = 2130837716;
			
			// aapt resource value: 0x7f0200d5
			public const int status_battery_level_05 = 2130837717;
			
			// aapt resource value: 0x7f0200d6
			public const int status_external_antenna = 2130837718;
			
			// aapt resource value: 0x7f0200d7
			public const int status_external_zeno20 = 2130837719;
			
			// aapt resource value: 0x7f0200d8
			public const int status_gg02plus = 2130837720;
			
			// aapt resource value: 0x7f0200d9
			public const int status_gps_position = 2130837721;
			
			// aapt resource value: 0x7f0200da
			public const int status_internal_antenna_zeno20 = 2130837722;
			
			// aapt resource value: 0x7f0200db
			public const int status_number_of_satellites = 2130837723;
			
			// aapt resource value: 0x7f0200dc
			public const int status_ref_antenna = 2130837724;
			
			// aapt resource value: 0x7f0200dd
			public const int status_ref_dist_arrow = 2130837725;
			
			// aapt resource value: 0x7f0200de
			public const int status_rtk_beacon = 2130837726;
			
			// aapt resource value: 0x7f0200df
			public const int status_rtk_flash_big = 2130837727;
			
			// aapt resource value: 0x7f0200e0
			public const int status_rtk_flash_small = 2130837728;
			
			// aapt resource value: 0x7f0200e1
			public const int status_rtk_internet = 2130837729;
			
			// aapt resource value: 0x7f0200e2
			public const int status_rtk_radio = 2130837730;
			
			// aapt resource value: 0x7f0200e3
			public const int status_rtk_sbas = 2130837731;
			
			// aapt resource value: 0x7f0200e4
			public const int status_solution_code = 2130837732;
			
			// aapt resource value: 0x7f0200e5
			public const int status_solution_navigated = 2130837733;
			
			// aapt resource value: 0x7f0200e6
			public const int status_solution_phase = 2130837734;
			
			// aapt resource value: 0x7f0200e7
			public const int status_zeno20 = 2130837735;
			
			// aapt resource value: 0x7f0200e8
			public const int stop = 2130837736;
			
			// aapt resource value: 0x7f0200e9
			public const int switch_background = 2130837737;
			
			// aapt resource value: 0x7f0200ea
			public const int switch_bg = 2130837738;
			
			// aapt resource value: 0x7f0200eb
			public const int switch_grid_geog = 2130837739;
			
			// aapt resource value: 0x7f0200ec
			public const int switch_grid_geog_background = 2130837740;
			
			// aapt resource value: 0x7f0200ed
			public const int switch_grid_geog_grid = 2130837741;
			
			// aapt resource value: 0x7f0200ee
			public const int switch_grid_geog_world = 2130837742;
			
			// aapt resource value: 0x7f0200ef
			public const int switch_line_active = 2130837743;
			
			// aapt resource value: 0x7f0200f0
			public const int switch_mapPin_active = 2130837744;
			
			// aapt resource value: 0x7f0200f1
			public const int switch_off = 2130837745;
			
			// aapt resource value: 0x7f0200f2
			public const int switch_on = 2130837746;
			
			// aapt resource value: 0x7f0200f3
			public const int switch_stakeout = 2130837747;
			
			// aapt resource value: 0x7f0200f4
			public const int switch_states = 2130837748;
			
			// aapt resource value: 0x7f0200f5
			public const int symbol_preview_background = 2130837749;
			
			// aapt resource value: 0x7f0200f6
			public const int symbol_size = 2130837750;
			
			// aapt resource value: 0x7f0200f7
			public const int symbology = 2130837751;
			
			// aapt resource value: 0x7f0200f8
			public const int tabhost_background = 2130837752;
			
			// aapt resource value: 0x7f0200f9
			public const int tagview_background = 2130837753;
			
			// aapt resource value: 0x7f0200fa
			public const int target_hand = 2130837754;
			
			// aapt resource value: 0x7f0200fb
			public const int target_hand_crosshair = 2130837755;
			
			// aapt resource value: 0x7f0200fc
			public const int text_states = 2130837756;
			
			// aapt resource value: 0x7f0200fd
			public const int tool_center_map_on_gps = 2130837757;
			
			// aapt resource value: 0x7f0200fe
			public const int tool_connect_refstation = 2130837758;
			
			// aapt resource value: 0x7f0200ff
			public const int tool_digitize_points = 2130837759;
			
			// aapt resource value: 0x7f020100
			public const int tool_disto_control = 2130837760;
			
			// aapt resource value: 0x7f020101
			public const int tool_distomode = 2130837761;
			
			// aapt resource value: 0x7f020102
			public const int tool_measure_gps_position = 2130837762;
			
			// aapt resource value: 0x7f020103
			public const int tool_measure_streaming = 2130837763;
			
			// aapt resource value: 0x7f020104
			public const int tool_settings = 2130837764;
			
			// aapt resource value: 0x7f020105
			public const int tool_show_skyplot = 2130837765;
			
			// aapt resource value: 0x7f020106
			public const int toolpool_title_background = 2130837766;
			
			// aapt resource value: 0x7f020107
			public const int tooltip_background = 2130837767;
			
			// aapt resource value: 0x7f020108
			public const int usb = 2130837768;
			
			// aapt resource value: 0x7f020109
			public const int validation_border = 2130837769;
			
			// aapt resource value: 0x7f02010a
			public const int vector_data = 2130837770;
			
			// aapt resource value: 0x7f02010b
			public const int warning = 2130837771;
			
			// aapt resource value: 0x7f02010c
			public const int warning_white_flat = 2130837772;
			
			// aapt resource value: 0x7f02010d
			public const int zeno20 = 2130837773;
			
			// aapt resource value: 0x7f02010e
			public const int zeno20_grey = 2130837774;
			
			// aapt resource value: 0x7f02010f
			public const int zeno20_sd = 2130837775;
			
			// aapt resource value: 0x7f020110
			public const int zeno_20_leveling = 2130837776;
			
			// aapt resource value: 0x7f020111
			public const int zeno_icon = 2130837777;
			
			// aapt resource value: 0x7f020112
			public const int zeno_white_small = 2130837778;
			
			// aapt resource value: 0x7f020113
			public const int zenomobile_icon = 2130837779;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
			public const int CenterOnGPS = 2130837780;
			public const int Digitize = 2130837781;
			public const int HexagonLogo = 2130837782;
			public const int PointSymCross = 2130837783;
			public const int PointSymPlus = 2130837784;
			public const int PointSymRombo = 2130837785;
			public const int PointSymSquare = 2130837786;
			public const int PointSymTarget = 2130837787;
			public const int PointSymTriangle = 2130837788;
			public const int Projects = 2130837789;
			public const int RefStation = 2130837790;
			public const int Trash = 2130837791;
			public const int actionbar_done = 2130837792;
			public const int arrow = 2130837793;
			public const int delete = 2130837794;
			public const int folder = 2130837795;
			public const int globe = 2130837796;
			public const int help = 2130837797;
			public const int ic_create_feature_class = 2130837798;
			public const int ic_delete_blue_material = 2130837799;
			public const int ic_file_type_project = 2130837800;
			public const int icon = 2130837801;
			public const int info = 2130837802;
			public const int layer_remove = 2130837803;
			public const int layer_rename = 2130837804;
			public const int map = 2130837805;
			public const int measuremode_icon = 2130837806;
			public const int pencil = 2130837807;
			public const int plus = 2130837808;
			public const int wmsfeed = 2130837809;
			public const int map_pin_active = 2130837810;

			public const int map_pin_active_reset = 2130837811;

			public const int map_pin_active_verify = 2130837812;

			public const int map_pin_inactive = 2130837813;

			public const int map_vertex = 2130837814;

			public const int map_vertex_active = 2130837815;
			public const int ic_zeno_Layers = 2130837816;
		}
		
		public partial class Id {
			
			public const int AttributeList = 2131099746;
			
			public const int BetaText = 2131099871;
			
			public const int CategoryView = 2131099989;
			
			public const int CoordSys = 2131099751;
			
			public const int CoordSysLabel = 2131099750;
			
			public const int Height = 2131099782;
			
			public const int InfoText = 2131099728;
			
			public const int Label2D = 2131099846;
			
			public const int Label3D = 2131099849;
			
			public const int LabelDist = 2131099972;
			
			public const int LabelHeight = 2131099852;
			
			public const int LabelOffsetAlong = 2131099876;
			
			public const int LabelOffsetRight = 2131099879;
			
			public const int LabelPeriod = 2131099679;
			
			public const int LabelTime = 2131099969;
			
			public const int ListWmsLayers = 2131100002;
			
			public const int LowerToolBar = 2131099988;
			
			public const int MainLayout = 2131099866;
			
			public const int ManageWebMapService = 2131100004;
			
			public const int MvvmCrossTagId = 2131099648;
			
			public const int MvxBindingTagUnique = 2131099649;
			
			public const int Name = 2131099998;
			
			public const int NavigationView = 2131099885;
			
			public const int NorthArrow = 2131099868;
			
			public const int Password = 2131100000;
			
			public const int Projects = 2131099929;
			
			public const int ScaleBar = 2131099869;
			
			public const int TitleAcc = 2131099845;
			
			public const int TitleAvg = 2131099678;
			
			public const int TitleOffsets = 2131099875;
			
			public const int TitleStrm = 2131099968;
			
			public const int UpperToolBar = 2131099870;
			
			public const int User = 2131099999;
			
			public const int abb2D = 2131099848;
			
			public const int abb3D = 2131099851;
			
			public const int abbDist = 2131099974;
			
			public const int abbOffsetAlong = 2131099878;
			
			public const int abbOffsetRight = 2131099881;
			
			public const int abbPeriod = 2131099681;
			
			public const int abbTime = 2131099971;
			
			public const int abbrevation = 2131099745;
			
			public const int attributeTypes = 2131099796;
			
			public const int attribute_listview = 2131099651;
			
			public const int attributesTitle = 2131099799;
			
			public const int automatedFieldFrame = 2131099798;
			
			public const int btnCancel = 2131099682;
			
			public const int btnClear = 2131099910;
			
			public const int btnNext = 2131099997;
			
			public const int btnOk = 2131099913;
			
			public const int btnPrevious = 2131099996;
			
			public const int btnRTK = 2131099860;
			
			public const int btnRTK2 = 2131099861;
			
			public const int btnSearch = 2131099958;
			
			public const int btnSettings = 2131099859;
			
			public const int chbModifyGeometry = 2131099884;
			
			public const int chbUseAsAttribute = 2131099883;
			
			public const int chbUseNtrip = 2131099948;
			
			public const int chbUseStationID = 2131099931;
			
			public const int chbVisible = 2131099843;
			
			public const int chbmsVisible = 2131099794;
			
			public const int childContainer = 2131100005;
			
			public const int chooseSymbol = 2131099738;
			
			public const int color_picker_view = 2131099730;
			
			public const int containerToolTip = 2131099803;
			
			public const int containerToolTipImagesContainer = 2131099804;
			
			public const int contentWrapper = 2131099957;
			
			public const int contextSpecificView = 2131099873;
			
			public const int dataWrapper = 2131099844;
			
			public const int datePicker = 2131099695;
			
			public const int directionView = 2131099886;
			
			public const int distoConnectProgress = 2131099694;
			
			public const int divider = 2131099862;
			
			public const int drawer_layout = 2131099865;
			
			public const int easting = 2131099754;
			
			public const int eastingAbbrevation = 2131099756;
			
			public const int eastingLabel = 2131099899;
			
			public const int eastingValue = 2131099896;
			
			public const int edit2D = 2131099847;
			
			public const int edit3D = 2131099850;
			
			public const int editDist = 2131099973;
			
			public const int editHeight = 2131099853;
			
			public const int editOffsetAlong = 2131099877;
			
			public const int editOffsetRight = 2131099880;
			
			public const int editPeriod = 2131099680;
			
			public const int editTime = 2131099970;
			
			public const int errorMark = 2131099741;
			
			public const int etAddress = 2131099941;
			
			public const int etGeoidSep = 2131099821;
			
			public const int etHeight = 2131099657;
			
			public const int etLoggingRate = 2131099904;
			
			public const int etMountpoint = 2131099952;
			
			public const int etName = 2131099939;
			
			public const int etPassword = 2131099947;
			
			public const int etPort = 2131099943;
			
			public const int etProfileDesc = 2131099938;
			
			public const int etProfileName = 2131099936;
			
			public const int etScale = 2131099715;
			
			public const int etStationID = 2131099934;
			
			public const int etTransName = 2131099697;
			
			public const int etUserId = 2131099945;
			
			public const int etX0 = 2131099718;
			
			public const int etXRotation = 2131099709;
			
			public const int etXtrans = 2131099703;
			
			public const int etY0 = 2131099720;
			
			public const int etYRotation = 2131099711;
			
			public const int etYtrans = 2131099705;
			
			public const int etZ0 = 2131099722;
			
			public const int etZRotation = 2131099713;
			
			public const int etZtrans = 2131099707;
			
			public const int flipper = 2131099858;
			
			public const int fragment_container = 2131099994;
			
			public const int glSymbols = 2131099747;
			
			public const int gridHeight = 2131099759;
			
			public const int heightAbbrevation = 2131099763;
			
			public const int heightDistance = 2131099894;
			
			public const int heightImage = 2131099893;
			
			public const int heightLabel = 2131099901;
			
			public const int heightUnit = 2131099895;
			
			public const int heightValue = 2131099898;
			
			public const int horizontalDistance = 2131099891;
			
			public const int horizontalImage = 2131099890;
			
			public const int horizontalUnit = 2131099892;
			
			public const int ibtnAdd = 2131099652;
			
			public const int ibtnRemove = 2131099981;
			
			public const int imageView = 2131099744;
			
			public const int imgAntenna = 2131099834;
			
			public const int imgBtSourceTable = 2131099951;
			
			public const int imgEditAttr = 2131099787;
			
			public const int imgEditSymb = 2131099788;
			
			public const int imgError = 2131099984;
			
			public const int imgItem = 2131099690;
			
			public const int imgRemoveFeature = 2131099790;
			
			public const int imgSybolIcon = 2131099823;
			
			public const int imgSymbol = 2131099826;
			
			public const int imgToolTipCloseCross = 2131099807;
			
			public const int imgToolTipToolImage = 2131099805;
			
			public const int ivAccuracy = 2131099856;
			
			public const int ivActiveAntenna = 2131099977;
			
			public const int ivAxes = 2131099838;
			
			public const int ivConnImg = 2131099686;
			
			public const int ivCscsModels = 2131099726;
			
			public const int ivDrawer = 2131099872;
			
			public const int ivDriverImg = 2131099829;
			
			public const int ivGeoidFolder = 2131099816;
			
			public const int ivImage = 2131099735;
			
			public const int ivLayerImage = 2131100001;
			
			public const int ivProjectImage = 2131099928;
			
			public const int ivRTKConnectionType = 2131099976;
			
			public const int ivSatellites = 2131099857;
			
			public const int ivServerImage = 2131100003;
			
			public const int ivSolutionType = 2131099855;
			
			public const int ivState = 2131099795;
			
			public const int ivSymbol = 2131099689;
			
			public const int labelEastingReadOnly = 2131099752;
			
			public const int labelGridHeightReadOnly = 2131099761;
			
			public const int labelNorthingReadOnly = 2131099757;
			
			public const int latitude = 2131099765;
			
			public const int latitudeDegree = 2131099766;
			
			public const int latitudeDegreeSign = 2131099768;
			
			public const int latitudeDirection = 2131099771;
			
			public const int latitudeHeight = 2131099784;
			
			public const int latitudeMinute = 2131099767;
			
			public const int latitudeMinuteSign = 2131099770;
			
			public const int latitudeSecond = 2131099769;
			
			public const int latitudeSecondSign = 2131099772;
			
			public const int layoutBaseCustomizing = 2131099987;
			
			public const int layoutConfig = 2131099671;
			
			public const int layoutFirmware = 2131099665;
			
			public const int layoutGroup1 = 2131099959;
			
			public const int layoutInfo = 2131099923;
			
			public const int layoutName = 2131099659;
			
			public const int layoutParentCustomizing = 2131099986;
			
			public const int layoutSE = 2131099676;
			
			public const int layoutST = 2131099675;
			
			public const int layoutSerialNum = 2131099668;
			
			public const int layoutStatus = 2131099982;
			
			public const int layoutTitle = 2131099789;
			
			public const int layoutTitleBar = 2131099791;
			
			public const int layoutType = 2131099662;
			
			public const int layoutWizButtons = 2131099914;
			
			public const int left_drawer = 2131099874;
			
			public const int longitude = 2131099775;
			
			public const int longitudeDegree = 2131099773;
			
			public const int longitudeDegreeSign = 2131099777;
			
			public const int longitudeDirection = 2131099780;
			
			public const int longitudeMinute = 2131099776;
			
			public const int longitudeMinuteSign = 2131099779;
			
			public const int longitudeSecond = 2131099778;
			
			public const int longitudeSecondSign = 2131099781;
			
			public const int lvAntennas = 2131099956;
			
			public const int lvBaseStation = 2131099932;
			
			public const int lvCoordSystems = 2131099691;
			
			public const int lvDataSources = 2131099654;
			
			public const int lvFeatures = 2131099979;
			
			public const int lvGeographicCoords = 2131099922;
			
			public const int lvItems = 2131099793;
			
			public const int lvLayerInfo = 2131099835;
			
			public const int lvLayers = 2131099801;
			
			public const int lvProfiles = 2131099802;
			
			public const int lvProjectedCoords = 2131099919;
			
			public const int lvSensors = 2131099964;
			
			public const int lvServers = 2131099912;
			
			public const int lvSettings = 2131099677;
			
			public const int lvTransformations = 2131099727;
			
			public const int mainContainer = 2131099854;
			
			public const int movementLayer = 2131099990;
			
			public const int myVRMapView = 2131099867;
			
			public const int name = 2131099737;
			
			public const int new_color_panel = 2131099732;
			
			public const int northing = 2131099755;
			
			public const int northingAbbrevation = 2131099760;
			
			public const int northingLabel = 2131099900;
			
			public const int northingValue = 2131099897;
			
			public const int notifyDrawerContainer = 2131100008;
			
			public const int okcancelDivider = 2131099915;
			
			public const int pager = 2131099953;
			
			public const int pbSearching = 2131099962;
			
			public const int placeholder = 2131099797;
			
			public const int progressBar = 2131099925;
			
			public const int progressBar1 = 2131099983;
			
			public const int progressCircle = 2131099926;
			
			public const int projectDescription = 2131099927;
			
			public const int projectLayersListView = 2131099930;
			
			public const int quickInfo = 2131099864;
			
			public const int rbtGeoidFile = 2131099814;
			
			public const int rbtGeoidNone = 2131099812;
			
			public const int rbtGeoidPredef = 2131099822;
			
			public const int rbtGeoidSep = 2131099820;
			
			public const int rbtSelection = 2131099688;
			
			public const int rlCscsOptions = 2131099723;
			
			public const int rlDialogButtonHolder = 2131099655;
			
			public const int rlDlgButtonHolder = 2131099963;
			
			public const int rlEdit = 2131099955;
			
			public const int rlExtent = 2131099837;
			
			public const int rlGeographicCoords = 2131099920;
			
			public const int rlGeoidOptions = 2131099810;
			
			public const int rlInfo = 2131099825;
			
			public const int rlMain = 2131099902;
			
			public const int rlMountpointInfo = 2131099949;
			
			public const int rlProjectedCoords = 2131099917;
			
			public const int rlTitle = 2131099993;
			
			public const int rlTransParamMolodensky = 2131099716;
			
			public const int sbValue = 2131099693;
			
			public const int scrollTextContainer = 2131099808;
			
			public const int sensorInfo = 2131099828;
			
			public const int sepBottom = 2131099908;
			
			public const int sepCategory = 2131099966;
			
			public const int sepTop = 2131099911;
			
			public const int seperator = 2131100006;
			
			public const int seperator1 = 2131099653;
			
			public const int seperator2 = 2131099995;
			
			public const int settingItemSeperator = 2131099967;
			
			public const int spinTransTypes = 2131099699;
			
			public const int spinner_datatype = 2131099683;
			
			public const int spnGeometryTypes = 2131099786;
			
			public const int spnServers = 2131099800;
			
			public const int spnUnits = 2131099882;
			
			public const int statusbar = 2131099863;
			
			public const int statusbarContainer = 2131100007;
			
			public const int svContainer = 2131099785;
			
			public const int svParams = 2131099650;
			
			public const int symbolSettings = 2131099748;
			
			public const int takeDate = 2131099739;
			
			public const int takePicture = 2131099743;
			
			public const int takeTime = 2131099740;
			
			public const int textToValidate = 2131099991;
			
			public const int textTooltipToolName = 2131099806;
			
			public const int textView2 = 2131099731;
			
			public const int timePicker = 2131099985;
			
			public const int title = 2131099749;
			
			public const int titleEasting = 2131099753;
			
			public const int titleGridHeight = 2131099762;
			
			public const int titleHeight = 2131099783;
			
			public const int titleNorthing = 2131099758;
			
			public const int titlelatitude = 2131099764;
			
			public const int titlelongitude = 2131099774;
			
			public const int tvAccuracy = 2131099975;
			
			public const int tvAddress = 2131099940;
			
			public const int tvBaseStationID = 2131099933;
			
			public const int tvBottom = 2131099840;
			
			public const int tvCategoryName = 2131099965;
			
			public const int tvConfig = 2131099672;
			
			public const int tvConfigVal = 2131099673;
			
			public const int tvConnStatus = 2131099831;
			
			public const int tvDate = 2131099909;
			
			public const int tvDescription = 2131099818;
			
			public const int tvDevices = 2131099960;
			
			public const int tvExtent = 2131099836;
			
			public const int tvFirmware = 2131099666;
			
			public const int tvFirmwareVal = 2131099667;
			
			public const int tvGeoCoordTitle = 2131099921;
			
			public const int tvGeoidFile = 2131099725;
			
			public const int tvGeoidFileHeading = 2131099724;
			
			public const int tvGeoidFileLabel = 2131099817;
			
			public const int tvHeader = 2131099734;
			
			public const int tvHeading = 2131099827;
			
			public const int tvHeight = 2131099658;
			
			public const int tvInfo = 2131099687;
			
			public const int tvItem = 2131099736;
			
			public const int tvLeft = 2131099841;
			
			public const int tvMountpoint = 2131099950;
			
			public const int tvMountpt = 2131099954;
			
			public const int tvMsg = 2131099656;
			
			public const int tvMsgContainer = 2131099905;
			
			public const int tvMsgTitle = 2131099906;
			
			public const int tvName = 2131099660;
			
			public const int tvNameVal = 2131099661;
			
			public const int tvOptions = 2131099924;
			
			public const int tvPPP = 2131099674;
			
			public const int tvPassword = 2131099946;
			
			public const int tvPort = 2131099942;
			
			public const int tvProfileDesc = 2131099937;
			
			public const int tvProfileName = 2131099935;
			
			public const int tvProjCoordTitle = 2131099918;
			
			public const int tvRateLabel = 2131099903;
			
			public const int tvRight = 2131099842;
			
			public const int tvSatCount = 2131099978;
			
			public const int tvScale = 2131099714;
			
			public const int tvSearching = 2131099961;
			
			public const int tvSensorName = 2131099830;
			
			public const int tvSerialNum = 2131099669;
			
			public const int tvSerialNumVal = 2131099670;
			
			public const int tvText1 = 2131099832;
			
			public const int tvText2 = 2131099833;
			
			public const int tvTimeStamp = 2131099907;
			
			public const int tvTitle = 2131099792;
			
			public const int tvTop = 2131099839;
			
			public const int tvTransDir = 2131099701;
			
			public const int tvTransName = 2131099696;
			
			public const int tvTransParams = 2131099700;
			
			public const int tvTransType = 2131099698;
			
			public const int tvType = 2131099663;
			
			public const int tvTypeVal = 2131099664;
			
			public const int tvUserId = 2131099944;
			
			public const int tvValue = 2131099692;
			
			public const int tvX0 = 2131099717;
			
			public const int tvXRotation = 2131099708;
			
			public const int tvXTrans = 2131099702;
			
			public const int tvY0 = 2131099719;
			
			public const int tvYRotation = 2131099710;
			
			public const int tvYTrans = 2131099704;
			
			public const int tvZ0 = 2131099721;
			
			public const int tvZRotation = 2131099712;
			
			public const int tvZTrans = 2131099706;
			
			public const int txtAfterProgressCircle = 2131099733;
			
			public const int txtBeforeProgressCircle = 2131099685;
			
			public const int txtToolTipText = 2131099809;
			
			public const int txtTopInfo = 2131099684;
			
			public const int vArrow = 2131099980;
			
			public const int vPadding = 2131099824;
			
			public const int validationMessage = 2131099742;
			
			public const int verticalDistance = 2131099888;
			
			public const int verticalImage = 2131099887;
			
			public const int verticalUnit = 2131099889;
			
			public const int vgContent = 2131099811;
			
			public const int vgGeoidFile = 2131099813;
			
			public const int vgGeoidFileInfo = 2131099815;
			
			public const int vgGeoidSep = 2131099819;
			
			public const int viewMargin = 2131099916;
			
			public const int webbrowser = 2131099992;
			
			public const int widthTest = 2131099729;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
			
			public const int ActionBar = 2131100009;
			
			public const int ContextSpecificView = 2131100010;
			
			public const int DialogCustomFrame = 2131100011;
			
			public const int ListContainer = 2131100012;
			
			public const int MapRelative = 2131100013;
			
			public const int MapView = 2131100014;
			
			public const int PlaceHolderView = 2131100015;
			
			public const int SetPositionUsageDialogViewFrame = 2131100016;
			
			public const int View = 2131100017;
			
			public const int attributeImage = 2131100018;
			
			public const int clrPicker = 2131100019;
			
			public const int drawerMenu = 2131100020;
			
			public const int heightDifferenceImage = 2131100021;
			
			public const int horDifferenceImage = 2131100022;
			
			public const int imgLogo = 2131100023;
			
			public const int imgView_symbol = 2131100024;
			
			public const int ivNavDrawer = 2131100025;
			
			public const int layer_info_listView = 2131100026;
			
			public const int layout = 2131100027;
			
			public const int lvwLayerFromProject = 2131100028;
			
			public const int mainInnerLayout = 2131100029;
			
			public const int navigationView = 2131100030;
			
			public const int pnlNewColor = 2131100031;
			
			public const int project_listview = 2131100032;
			
			public const int rlyt_extreme_map = 2131100033;
			
			public const int scaleBar = 2131100034;
			
			public const int settingsButton = 2131100035;
			
			public const int txtDescription = 2131100036;
			
			public const int txtItem = 2131100037;
			
			public const int txtvQuickInfo = 2131100038;
			
			public const int vertDifferenceImage = 2131100039;
			public const int northArrow = 2131100040;

			public const int upperToolbar = 2131100041;
		}
	}
}
#pragma warning restore 1591
