#pragma warning disable 1591

namespace ALRINOR.Zeno.ZenoMobile
{
	/// <summary>
	///  Auto generated Ids
	/// </summary>
	public partial class Resource
	{
		public partial class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int account_info_view = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int activatable_settings_item = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int active_features_view = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int adddata_view = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int antenna_height = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int antenna_info = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int antenna_settings_view = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int autofield_accuracy = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int autofield_creation_date = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int autofield_modification_date = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int autofield_number = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int autofield_offset = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int autofield_shape_area = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int autofield_shape_length = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int averaging_dialog = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int cancel_button = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int clickable_list = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int compass_calibration_view = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int confirmation_dialog = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int coordinate_system_info = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int coordinate_system_item = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int coordinate_system_selection = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int cutoff_angle = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int datalist_view = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int datepicker_dialog = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int datum_transformation_edit = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int datum_transformation_selection = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int dc_choose_position = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int dc_choose_setup = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int dc_measure_height = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int dc_nivel = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int dc_orientation = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int dc_pole_measure_height = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int dialog_color_picker = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int disto_connect_dialog = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int drawer_item_header = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int drawer_list_item = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int edit_attributes_color_field_item = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int edit_attributes_datetime_field_item = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int edit_attributes_image_field_item = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int edit_attributes_list_field_item = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int edit_attributes_number_field_item = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int edit_attributes_spinner_field_item = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int edit_attributes_symbol_field_item = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int edit_attributes_text_field_item = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int edit_attributes_view = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int edit_symbol_icon_chooser = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int edit_symbol_size = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int edit_symbology_view = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int enter_coordinates_dialog = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int entertext = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int feature_class_creation = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int feature_item = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int feature_multi_selection_view = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int feature_multi_selection_view_item = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int feature_scheme_attribute_automated_editor = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int feature_scheme_attribute_base = 2130903096;
			
			// aapt resource value: 0x7f030039
			public const int feature_scheme_attribute_datetime_editor = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int feature_scheme_attribute_dialog_base = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int feature_scheme_attribute_image_editor = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int feature_scheme_attribute_list_editor = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int feature_scheme_attribute_number_editor = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int feature_scheme_attribute_text_editor = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int feature_scheme_attributes_view = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int feature_scheme_settings_view = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int feature_single_selection_view = 2130903105;
			
			// aapt resource value: 0x7f030042
			public const int feature_single_selection_view_item = 2130903106;
			
			// aapt resource value: 0x7f030043
			public const int fragment_tooltip = 2130903107;
			
			// aapt resource value: 0x7f030044
			public const int generic_settings_view = 2130903108;
			
			// aapt resource value: 0x7f030045
			public const int geoid_selection = 2130903109;
			
			// aapt resource value: 0x7f030046
			public const int grid_item_symbol = 2130903110;
			
			// aapt resource value: 0x7f030047
			public const int info_fragment = 2130903111;
			
			// aapt resource value: 0x7f030048
			public const int internet_connection_error_view = 2130903112;
			
			// aapt resource value: 0x7f030049
			public const int item_activatable = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public const int item_checkable = 2130903114;
			
			// aapt resource value: 0x7f03004b
			public const int item_checkbox = 2130903115;
			
			// aapt resource value: 0x7f03004c
			public const int item_checkbox_right = 2130903116;
			
			// aapt resource value: 0x7f03004d
			public const int item_navigable = 2130903117;
			
			// aapt resource value: 0x7f03004e
			public const int item_radio = 2130903118;
			
			// aapt resource value: 0x7f03004f
			public const int item_radio_slntype = 2130903119;
			
			// aapt resource value: 0x7f030050
			public const int item_selectable = 2130903120;
			
			// aapt resource value: 0x7f030051
			public const int item_selectable_noprop = 2130903121;
			
			// aapt resource value: 0x7f030052
			public const int item_selectable_simple = 2130903122;
			
			// aapt resource value: 0x7f030053
			public const int item_selectable_simple_no_desc = 2130903123;
			
			// aapt resource value: 0x7f030054
			public const int item_selectable_with_image = 2130903124;
			
			// aapt resource value: 0x7f030055
			public const int item_selection_dialog = 2130903125;
			
			// aapt resource value: 0x7f030056
			public const int item_sensor = 2130903126;
			
			// aapt resource value: 0x7f030057
			public const int item_settings = 2130903127;
			
			// aapt resource value: 0x7f030058
			public const int item_settings_with_image = 2130903128;
			
			// aapt resource value: 0x7f030059
			public const int layer_edit = 2130903129;
			
			// aapt resource value: 0x7f03005a
			public const int layer_info = 2130903130;
			
			// aapt resource value: 0x7f03005b
			public const int layer_item = 2130903131;
			
			// aapt resource value: 0x7f03005c
			public const int license_key_edit = 2130903132;
			
			// aapt resource value: 0x7f03005d
			public const int license_overview_view = 2130903133;
			
			// aapt resource value: 0x7f03005e
			public const int limits_dialog = 2130903134;
			
			// aapt resource value: 0x7f03005f
			public const int list_item_text_view = 2130903135;
			
			// aapt resource value: 0x7f030060
			public const int location_service_notification = 2130903136;
			
			// aapt resource value: 0x7f030061
			public const int main = 2130903137;
			
			// aapt resource value: 0x7f030062
			public const int measurement_device_capabilities = 2130903138;
			
			// aapt resource value: 0x7f030063
			public const int measurement_device_position_offsets = 2130903139;
			
			// aapt resource value: 0x7f030064
			public const int measurement_value_definiton = 2130903140;
			
			// aapt resource value: 0x7f030065
			public const int multiple_selection_dialog_view = 2130903141;
			
			// aapt resource value: 0x7f030066
			public const int navigation_view = 2130903142;
			
			// aapt resource value: 0x7f030067
			public const int nmea_logging_rate = 2130903143;
			
			// aapt resource value: 0x7f030068
			public const int nmea_settings_view = 2130903144;
			
			// aapt resource value: 0x7f030069
			public const int notification = 2130903145;
			
			// aapt resource value: 0x7f03006a
			public const int notification_manager_view = 2130903146;
			
			// aapt resource value: 0x7f03006b
			public const int ntrip_properties_view = 2130903147;
			
			// aapt resource value: 0x7f03006c
			public const int ok_button = 2130903148;
			
			// aapt resource value: 0x7f03006d
			public const int ok_cancel_button = 2130903149;
			
			// aapt resource value: 0x7f03006e
			public const int oneline_item_with_image = 2130903150;
			
			// aapt resource value: 0x7f03006f
			public const int point_info = 2130903151;
			
			// aapt resource value: 0x7f030070
			public const int point_info_template = 2130903152;
			
			// aapt resource value: 0x7f030071
			public const int position_usage_view = 2130903153;
			
			// aapt resource value: 0x7f030072
			public const int progress_indicator_dialog = 2130903154;
			
			// aapt resource value: 0x7f030073
			public const int project_add_edit_additional_info = 2130903155;
			
			// aapt resource value: 0x7f030074
			public const int project_add_edit_general_info = 2130903156;
			
			// aapt resource value: 0x7f030075
			public const int project_add_view = 2130903157;
			
			// aapt resource value: 0x7f030076
			public const int project_edit_view = 2130903158;
			
			// aapt resource value: 0x7f030077
			public const int project_item = 2130903159;
			
			// aapt resource value: 0x7f030078
			public const int project_management_item = 2130903160;
			
			// aapt resource value: 0x7f030079
			public const int project_management_item_base = 2130903161;
			
			// aapt resource value: 0x7f03007a
			public const int project_management_view = 2130903162;
			
			// aapt resource value: 0x7f03007b
			public const int project_select_view = 2130903163;
			
			// aapt resource value: 0x7f03007c
			public const int projects_sublayers_layer_item = 2130903164;
			
			// aapt resource value: 0x7f03007d
			public const int projects_sublayers_project_item = 2130903165;
			
			// aapt resource value: 0x7f03007e
			public const int projects_sublayers_view = 2130903166;
			
			// aapt resource value: 0x7f03007f
			public const int radio_basestation = 2130903167;
			
			// aapt resource value: 0x7f030080
			public const int rtk_correction_settings_view = 2130903168;
			
			// aapt resource value: 0x7f030081
			public const int rtk_new_profile = 2130903169;
			
			// aapt resource value: 0x7f030082
			public const int rtk_ntrip_server = 2130903170;
			
			// aapt resource value: 0x7f030083
			public const int rtk_ntrip_servers = 2130903171;
			
			// aapt resource value: 0x7f030084
			public const int rtk_profile_properties_view = 2130903172;
			
			// aapt resource value: 0x7f030085
			public const int rtk_profile_wizard = 2130903173;
			
			// aapt resource value: 0x7f030086
			public const int rtk_profiles_view = 2130903174;
			
			// aapt resource value: 0x7f030087
			public const int rtk_select_mountpoint = 2130903175;
			
			// aapt resource value: 0x7f030088
			public const int rtk_select_profile_type = 2130903176;
			
			// aapt resource value: 0x7f030089
			public const int saveable_placeholder_view = 2130903177;
			
			// aapt resource value: 0x7f03008a
			public const int sbas_item_autoconnect = 2130903178;
			
			// aapt resource value: 0x7f03008b
			public const int search_bt_device_view = 2130903179;
			
			// aapt resource value: 0x7f03008c
			public const int selection_dialog_view = 2130903180;
			
			// aapt resource value: 0x7f03008d
			public const int sensor_search_view = 2130903181;
			
			// aapt resource value: 0x7f03008e
			public const int setting_category_view = 2130903182;
			
			// aapt resource value: 0x7f03008f
			public const int setting_item_seperator = 2130903183;
			
			// aapt resource value: 0x7f030090
			public const int settings_group = 2130903184;
			
			// aapt resource value: 0x7f030091
			public const int settings_item = 2130903185;
			
			// aapt resource value: 0x7f030092
			public const int settings_item_plain = 2130903186;
			
			// aapt resource value: 0x7f030093
			public const int single_selection_dialog_view = 2130903187;
			
			// aapt resource value: 0x7f030094
			public const int smb_credentials_dialog = 2130903188;
			
			// aapt resource value: 0x7f030095
			public const int smb_host_search_view = 2130903189;
			
			// aapt resource value: 0x7f030096
			public const int spatial_reference = 2130903190;
			
			// aapt resource value: 0x7f030097
			public const int spinner_item = 2130903191;
			
			// aapt resource value: 0x7f030098
			public const int spinner_item_small = 2130903192;
			
			// aapt resource value: 0x7f030099
			public const int spinner_selected_item = 2130903193;
			
			// aapt resource value: 0x7f03009a
			public const int streaming_dialog = 2130903194;
			
			// aapt resource value: 0x7f03009b
			public const int survey_statusbar = 2130903195;
			
			// aapt resource value: 0x7f03009c
			public const int tagview = 2130903196;
			
			// aapt resource value: 0x7f03009d
			public const int tagview_item = 2130903197;
			
			// aapt resource value: 0x7f03009e
			public const int task_tracker_view = 2130903198;
			
			// aapt resource value: 0x7f03009f
			public const int time_format_view = 2130903199;
			
			// aapt resource value: 0x7f0300a0
			public const int timepicker_dialog = 2130903200;
			
			// aapt resource value: 0x7f0300a1
			public const int toc_view = 2130903201;
			
			// aapt resource value: 0x7f0300a2
			public const int toolbar_customizing = 2130903202;
			
			// aapt resource value: 0x7f0300a3
			public const int two_line_list_item = 2130903203;
			
			// aapt resource value: 0x7f0300a4
			public const int unit_type_format = 2130903204;
			
			// aapt resource value: 0x7f0300a5
			public const int validatable_edittext = 2130903205;
			
			// aapt resource value: 0x7f0300a6
			public const int validatable_edittext_decimal = 2130903206;
			
			// aapt resource value: 0x7f0300a7
			public const int validation_message = 2130903207;
			
			// aapt resource value: 0x7f0300a8
			public const int view_attributes_datetime_field_item = 2130903208;
			
			// aapt resource value: 0x7f0300a9
			public const int view_attributes_image_field_item = 2130903209;
			
			// aapt resource value: 0x7f0300aa
			public const int view_attributes_list_field_item = 2130903210;
			
			// aapt resource value: 0x7f0300ab
			public const int view_attributes_number_field_item = 2130903211;
			
			// aapt resource value: 0x7f0300ac
			public const int view_attributes_text_field_item = 2130903212;
			
			// aapt resource value: 0x7f0300ad
			public const int web_browser_view = 2130903213;
			
			// aapt resource value: 0x7f0300ae
			public const int wizard_view = 2130903214;
			
			// aapt resource value: 0x7f0300af
			public const int wms_connection_view = 2130903215;
			
			// aapt resource value: 0x7f0300b0
			public const int wms_layer_item = 2130903216;
			
			// aapt resource value: 0x7f0300b1
			public const int wms_layerlist_view = 2130903217;
			
			// aapt resource value: 0x7f0300b2
			public const int wms_management_item = 2130903218;
			
			// aapt resource value: 0x7f0300b3
			public const int wms_management_view = 2130903219;
			
			// aapt resource value: 0x7f0300b4
			public const int wms_servername_edit = 2130903220;
			
			// aapt resource value: 0x7f0300b5
			public const int zeno_base = 2130903221;
			
			// aapt resource value: 0x7f0300b6
			public const int zeno_mobile_settings_view = 2130903222;
			
			static Layout()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
			public const int AccountInfoView = 2130903223;
			public const int ActivatableListItem = 2130903224;
			public const int ActivatableSettingsListItem = 2130903225;
			public const int ActiveFeaturesView = 2130903226;
			public const int AddProjectView = 2130903227;
			public const int AttributesDateTime = 2130903228;
			public const int AttributesImage = 2130903229;
			public const int AttributesList = 2130903230;
			public const int AttributesNumbers = 2130903231;
			public const int AttributesTexts = 2130903232;
			public const int AutomatedAttributeAccuracyView = 2130903233;
			public const int AutomatedAttributeAutoNumberView = 2130903234;
			public const int AutomatedAttributeCreateDateView = 2130903235;
			public const int AutomatedAttributeEditDateView = 2130903236;
			public const int AutomatedAttributeOffsetView = 2130903237;
			public const int AutomatedAttributeShapeAreaView = 2130903238;
			public const int AutomatedAttributeShapeLengthAndPerimeterView = 2130903239;
			public const int CheckableListItem = 2130903240;
			public const int ColorPickerView = 2130903241;
			public const int DiaLog_Basic = 2130903242;
			public const int DiaLog_ProjectManagementSelectSourceBase = 2130903243;
			public const int DiaLog_SymbolPicker = 2130903244;
			public const int DiaLog_SymbolSizeEditor = 2130903245;
			public const int DrawerListHeader = 2130903246;
			public const int DrawerListRow = 2130903247;
			public const int FeatureMultiSelectionView = 2130903248;
			public const int FeatureSchemeAttributeAutomatedEditor = 2130903249;
			public const int FeatureSchemeAttributeBaseEditor = 2130903250;
			public const int FeatureSchemeAttributeDateTimeEditor = 2130903251;
			public const int FeatureSchemeAttributeEditor = 2130903252;
			public const int FeatureSchemeAttributeImageEditor = 2130903253;
			public const int FeatureSchemeAttributeListEditor = 2130903254;
			public const int FeatureSchemeAttributeNumberEditor = 2130903255;
			public const int FeatureSchemeAttributeTextEditor = 2130903256;
			public const int ImportButtonView = 2130903257;
			public const int LayerAttributesView = 2130903258;
			public const int LayerSettingsView = 2130903259;
			public const int Layout_DatumTransformButton = 2130903260;
			public const int Layout_ManageProjectForm = 2130903261;
			public const int Layout_ProjectFormInfo = 2130903262;
			public const int Layout_ProjectManagementSelectSource = 2130903263;
			public const int Layout_ProjectManagerView = 2130903264;
			public const int Layout_ProjectSelect = 2130903265;
			public const int Layout_SymbolSizeEditor = 2130903336;
			public const int Layout_Symbology = 2130903266;
			public const int Layout_WmsConnection = 2130903267;
			public const int MainView = 2130903268;
			public const int ManageSurveyView = 2130903269;
			public const int MapView = 2130903270;
			public const int MessageDlgView = 2130903271;
			public const int NavigableListItem = 2130903272;
			public const int Navigation = 2130903273;
			public const int OkCancelButtonsView = 2130903274;
			public const int PositionUsagePicker = 2130903275;
			public const int PositionUsage_TypeDialog = 2130903276;
			public const int ProjectInfoView = 2130903277;
			public const int RTKAutoConnectItemView = 2130903278;
			public const int SelectableListItem = 2130903279;
			public const int SettingsGroupItem = 2130903280;
			public const int SettingsListItemRTK = 2130903281;
			public const int StaticImageSettingsListItem = 2130903282;
			public const int ViewEditAttributes = 2130903283;
			public const int ViewFeatureSchemeAttributeView = 2130903284;
			public const int dialog_wms_service_edit = 2130903285;
			public const int feature_class_creation_view = 2130903286;
			public const int layer_edit_view = 2130903287;
			public const int layer_from_project_view = 2130903288;
			public const int layer_info_view = 2130903289;
			public const int list_item_layer_from_project = 2130903290;
			public const int list_item_project_layer = 2130903291;
			public const int point_info_header = 2130903292;
			public const int point_info_view = 2130903293;
			public const int project_archive_data_directory_item = 2130903294;
			public const int project_archive_data_item = 2130903295;
			public const int rowFeatureEditAttributesColor = 2130903296;
			public const int rowFeatureEditAttributesDateTime = 2130903297;
			public const int rowFeatureEditAttributesImage = 2130903298;
			public const int rowFeatureEditAttributesList = 2130903299;
			public const int rowFeatureEditAttributesNumberEditor = 2130903300;
			public const int rowFeatureEditAttributesSymbol = 2130903301;
			public const int rowFeatureEditAttributesTextEditor = 2130903302;
			public const int view_settings = 2130903303;
			public const int view_wms_layer_list = 2130903304;
			public const int view_wms_manage = 2130903305;
			public const int web_view_dialog = 2130903306;
		}
		
		public partial class Raw
		{
			
			// aapt resource value: 0x7f050000
			public const int GNSSCursor = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int GNSSCursorNoPosition = 2131034113;
			
			// aapt resource value: 0x7f050002
			public const int map_pin_active = 2131034114;
			
			// aapt resource value: 0x7f050003
			public const int map_pin_active_improve = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int map_pin_active_new = 2131034116;
			
			// aapt resource value: 0x7f050005
			public const int map_pin_active_reset = 2131034117;
			
			// aapt resource value: 0x7f050006
			public const int map_pin_active_verify = 2131034118;
			
			// aapt resource value: 0x7f050007
			public const int map_pin_inactive = 2131034119;
			
			// aapt resource value: 0x7f050008
			public const int map_vertex = 2131034120;
			
			// aapt resource value: 0x7f050009
			public const int map_vertex_active = 2131034121;
			
			// aapt resource value: 0x7f05000a
			public const int map_vertex_inactive = 2131034122;
			
			// aapt resource value: 0x7f05000b
			public const int PointSymCircle = 2131034123;
			
			// aapt resource value: 0x7f05000c
			public const int PointSymCross = 2131034124;
			
			// aapt resource value: 0x7f05000d
			public const int PointSymPlus = 2131034125;
			
			// aapt resource value: 0x7f05000e
			public const int PointSymRombo = 2131034126;
			
			// aapt resource value: 0x7f05000f
			public const int PointSymSquare = 2131034127;
			
			// aapt resource value: 0x7f050010
			public const int PointSymTarget = 2131034128;
			
			// aapt resource value: 0x7f050011
			public const int PointSymTriangle = 2131034129;
			
			static Raw()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw()
			{
			}
			public const int active_vertex = 2131034130;
			public const int target_pin = 2131034131;
			public const int vertex = 2131034132;
		}
		
		public partial class String
		{
			
			// aapt resource value: 0x7f070000
			public const int library_name = 2131165184;
			
			static String()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public partial class Style
		{
			
			// aapt resource value: 0x7f080022
			public const int ActionBar = 2131230754;
			
			// aapt resource value: 0x7f080026
			public const int ActionBar_Dark = 2131230758;
			
			// aapt resource value: 0x7f080025
			public const int ActionBar_Light = 2131230757;
			
			// aapt resource value: 0x7f080023
			public const int ActionBar_White = 2131230755;
			
			// aapt resource value: 0x7f080024
			public const int ActionBarTitle = 2131230756;
			
			// aapt resource value: 0x7f080030
			public const int AttributeName = 2131230768;
			
			// aapt resource value: 0x7f080031
			public const int AttributeValue = 2131230769;
			
			// aapt resource value: 0x7f08002f
			public const int AttributeView = 2131230767;
			
			// aapt resource value: 0x7f080009
			public const int DialogEditTextHolo = 2131230729;
			
			// aapt resource value: 0x7f08001e
			public const int DialogText = 2131230750;
			
			// aapt resource value: 0x7f080007
			public const int DialogTextSubtitle = 2131230727;
			
			// aapt resource value: 0x7f080008
			public const int DialogTextTitle = 2131230728;
			
			// aapt resource value: 0x7f080006
			public const int DialogTextViewHolo = 2131230726;
			
			// aapt resource value: 0x7f08000a
			public const int DialogTitleDivider = 2131230730;
			
			// aapt resource value: 0x7f08002e
			public const int EditDialogHeading = 2131230766;
			
			// aapt resource value: 0x7f080005
			public const int EditTextHolo = 2131230725;
			
			// aapt resource value: 0x7f08001d
			public const int GeneralDivider = 2131230749;
			
			// aapt resource value: 0x7f080013
			public const int GeneralListView = 2131230739;
			
			// aapt resource value: 0x7f08002b
			public const int GeneralListViewHeader = 2131230763;
			
			// aapt resource value: 0x7f080004
			public const int InfoCounterBubble = 2131230724;
			
			// aapt resource value: 0x7f080015
			public const int ListItemGeneral = 2131230741;
			
			// aapt resource value: 0x7f080016
			public const int ListItemGeneralTwoLine = 2131230742;
			
			// aapt resource value: 0x7f08002a
			public const int Notifications = 2131230762;
			
			// aapt resource value: 0x7f08001b
			public const int OkCancelButton = 2131230747;
			
			// aapt resource value: 0x7f08001a
			public const int OkCancelDivider = 2131230746;
			
			// aapt resource value: 0x7f080012
			public const int OneLineItem = 2131230738;
			
			// aapt resource value: 0x7f08001c
			public const int PropertiesImageButton = 2131230748;
			
			// aapt resource value: 0x7f08002c
			public const int SchemeEditAttributeItemBox = 2131230764;
			
			// aapt resource value: 0x7f08002d
			public const int SchemeEditAttributeWrapper = 2131230765;
			
			// aapt resource value: 0x7f080003
			public const int SensorSettingsItemBox = 2131230723;
			
			// aapt resource value: 0x7f08000d
			public const int SettingItemDivider = 2131230733;
			
			// aapt resource value: 0x7f08000f
			public const int SettingItemSubtitle = 2131230735;
			
			// aapt resource value: 0x7f08000e
			public const int SettingItemTitle = 2131230734;
			
			// aapt resource value: 0x7f080014
			public const int SettingListItemGeneral = 2131230740;
			
			// aapt resource value: 0x7f080017
			public const int SettingsBox = 2131230743;
			
			// aapt resource value: 0x7f08000c
			public const int SettingsCategoryDivider = 2131230732;
			
			// aapt resource value: 0x7f08000b
			public const int SettingsCategoryTitle = 2131230731;
			
			// aapt resource value: 0x7f080018
			public const int SettingsLayout = 2131230744;
			
			// aapt resource value: 0x7f080019
			public const int SettingsWrapper = 2131230745;
			
			// aapt resource value: 0x7f080011
			public const int TwoLineItemSubtitle = 2131230737;
			
			// aapt resource value: 0x7f080010
			public const int TwoLineItemTitle = 2131230736;
			
			// aapt resource value: 0x7f080000
			public const int WizardHeading1 = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int WizardHeading2 = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int WizardHeadingDivider = 2131230722;
			
			// aapt resource value: 0x7f08001f
			public const int ZenoTheme = 2131230751;
			
			// aapt resource value: 0x7f080029
			public const int ZenoTheme_BetaSplash = 2131230761;
			
			// aapt resource value: 0x7f080020
			public const int ZenoTheme_Dialog = 2131230752;
			
			// aapt resource value: 0x7f080027
			public const int ZenoTheme_NoTitleBar = 2131230759;
			
			// aapt resource value: 0x7f080028
			public const int ZenoTheme_Splash = 2131230760;
			
			// aapt resource value: 0x7f080021
			public const int ZenoTheme_ViewModelPopup = 2131230753;
			
			static Style()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
		
		public partial class Styleable
		{
			
			// aapt resource value: { 0x7f010007, 0x7f010008, 0x7f010009, 0x7f01000a }
			public static int[] EditTextDecimal = new int[] {
					2130771975,
					2130771976,
					2130771977,
					2130771978};
			
			// aapt resource value: 0
			public const int EditTextDecimal_numberOfDecimals = 0;
			
			// aapt resource value: 1
			public const int EditTextDecimal_numberOfPreDecimals = 1;
			
			// aapt resource value: 2
			public const int EditTextDecimal_signed = 2;
			
			// aapt resource value: 3
			public const int EditTextDecimal_value = 3;
			
			// aapt resource value: { 0x7f010000, 0x7f010001 }
			public static int[] MvxBinding = new int[] {
					2130771968,
					2130771969};
			
			// aapt resource value: 0
			public const int MvxBinding_MvxBind = 0;
			
			// aapt resource value: 1
			public const int MvxBinding_MvxLang = 1;
			
			// aapt resource value: { 0x7f010002 }
			public static int[] MvxControl = new int[] {
					2130771970};
			
			// aapt resource value: 0
			public const int MvxControl_MvxTemplate = 0;
			
			// aapt resource value: { 0x7f010005 }
			public static int[] MvxExpandableListView = new int[] {
					2130771973};
			
			// aapt resource value: 0
			public const int MvxExpandableListView_MvxGroupItemTemplate = 0;
			
			// aapt resource value: { 0x7f010006 }
			public static int[] MvxImageView = new int[] {
					2130771974};
			
			// aapt resource value: 0
			public const int MvxImageView_MvxSource = 0;
			
			// aapt resource value: { 0x7f010003, 0x7f010004 }
			public static int[] MvxListView = new int[] {
					2130771971,
					2130771972};
			
			// aapt resource value: 1
			public const int MvxListView_MvxDropDownItemTemplate = 1;
			
			// aapt resource value: 0
			public const int MvxListView_MvxItemTemplate = 0;
			
			static Styleable()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
	}
}
#pragma warning restore 1591
