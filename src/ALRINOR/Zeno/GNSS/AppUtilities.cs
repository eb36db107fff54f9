/*
 * Converts receiver enum values into display texts, builds the RTK choice lists and reads antenna
 * names from an app asset. The choice lists follow the order of the two static arrays. Each item
 * carries the enum's integer value, which the matching Get...EnumValue method casts back. The
 * antenna list is read again from the asset on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;
using ALRINOR.Zeno.Framework;
using ALRINOR.Zeno.GNSS.Devices;
using ALRINOR.Zeno.GNSS.Realtime;
using ALRINOR.Zeno.Ports;
using Strings = ALRINOR.Zeno.SurveyEngines.Strings;

namespace ALRINOR.Zeno.GNSS
{
	/// <summary>
	/// Helpers of the GNSS screens: display texts of receiver values, the choice lists of the RTK
	/// settings, antenna names and ports.
	/// </summary>
	internal static partial class AppUtilities
	{
		/// <summary>
		/// Asset file name opened through the Android asset manager by GetReferenceAntennaList.
		/// </summary>
		private const string c_strAntennaFile = "list.ant";

		/// <summary>
		/// The order here is the order of the format choices, with Any first as the automatic
		/// option.
		/// </summary>
		private static readonly RTKDataFormat[] s_arrDataFormats = { RTKDataFormat.Any, RTKDataFormat.RTCM_v3, RTKDataFormat.RTCM_1_2_v2, RTKDataFormat.RTCM_9_2_v2, RTKDataFormat.RTCM_18_19_v2, RTKDataFormat.RTCM_20_21_v2, RTKDataFormat.CMR, RTKDataFormat.CMRPlus, RTKDataFormat.AlrinorCMR, RTKDataFormat.Alrinor4G };
		/// <summary>
		/// Auto is not in this array, so the automatic text in GetRTKNetworkTypeListItem only shows
		/// when that method is called directly with Auto.
		/// </summary>
		private static readonly RTKNetworkType[] s_arrNetworkTypes = { RTKNetworkType.SingleBase, RTKNetworkType.Nearest, RTKNetworkType.VRS, RTKNetworkType.MAX, RTKNetworkType.IMAX, RTKNetworkType.FKP };

		public static void LogError(ILog log, Exception ex)
		{
			log.Error(ex.Message, ex);
		}

		public static string ConvertPPPTypeToString(PrecisePointPositioningType eType)
		{
			switch (eType)
			{
				case PrecisePointPositioningType.TerraStarC: return "TerraStar-C";
				case PrecisePointPositioningType.TerraStarL: return "TerraStar-L";
				case PrecisePointPositioningType.HPXP: return "HP/XP";
				case PrecisePointPositioningType.XP: return "XP";
			}
			// Types without a case fall back to the enum name.
			return eType.ToString();
		}

		/// <summary>
		/// GG04 plus antennas answer on Bluetooth channel 1; their names carry the "plus".
		/// </summary>
		public static bool IsGG04PlusAntenna(string strName)
		{
			if (string.IsNullOrEmpty(strName))
				return false;
			// Upper-casing and removing spaces lets "GG04 Plus" and "gg04+" both match.
			string strUpper = strName.ToUpperInvariant().Replace(" ", "");
			return strUpper.Contains("GG04PLUS") || strUpper.Contains("GG04+");
		}

		public static string GetChannelConfigDisplayText(GNSSChannelConfig eConfig)
		{
			switch (eConfig)
			{
				case GNSSChannelConfig.GPS14: return "GPS 14";
				case GNSSChannelConfig.GPS16: return "GPS 16";
				case GNSSChannelConfig.GPS13_SBAS1: return "GPS 13 + SBAS 1";
				case GNSSChannelConfig.GPS10_Glonass4: return "GPS 10 + GLONASS 4";
				case GNSSChannelConfig.GPS8_Glonass6: return "GPS 8 + GLONASS 6";
				case GNSSChannelConfig.GPS10_Glonass3_SBAS1: return "GPS 10 + GLONASS 3 + SBAS 1";
				case GNSSChannelConfig.GPS16_Glonass14_SBAS4: return "GPS 16 + GLONASS 14 + SBAS 4";
			}
			return eConfig.ToString();
		}

		/// <summary>
		/// The satellite systems the receiver tracks, e.g. "GPS + GLONASS".
		/// </summary>
		public static string GetAntennaTypeDisplayText(GNSSSystemFlag eSystems)
		{
			List<string> lstNames = new List<string>();
			// Names are added in a fixed order, one per set flag. For example, GPS plus Galileo
			// gives "GPS + Galileo", and no flags give an empty string.
			if ((eSystems & GNSSSystemFlag.GPS) != 0) lstNames.Add("GPS");
			if ((eSystems & GNSSSystemFlag.Glonass) != 0) lstNames.Add("GLONASS");
			if ((eSystems & GNSSSystemFlag.Galileo) != 0) lstNames.Add("Galileo");
			if ((eSystems & GNSSSystemFlag.BeiDou) != 0) lstNames.Add("BeiDou");
			return string.Join(" + ", lstNames);
		}

		/// <summary>
		/// The one-letter tag of a satellite system as receivers show it (G, S, R, E, C).
		/// </summary>
		public static string GetSatelliteSystemCharacter(GNSSSystem eSystem)
		{
			switch (eSystem)
			{
				case GNSSSystem.GPS: return "G";
				case GNSSSystem.SBAS: return "S";
				case GNSSSystem.Glonass: return "R";
				case GNSSSystem.Galileo: return "E";
				case GNSSSystem.BeiDou: return "C";
			}
			// Systems without a case, such as Unknown, get "?".
			return "?";
		}

		public static EnumListItem[] GetRTKDataFormatListItems()
		{
			return Array.ConvertAll(s_arrDataFormats, e => GetRTKDataFormatListItem(e));
		}

		public static EnumListItem GetRTKDataFormatListItem(RTKDataFormat eFormat)
		{
			// Underscores become spaces, so RTCM_v3 shows as "RTCM v3". Any shows the localized
			// automatic text.
			return new EnumListItem((int)eFormat, eFormat == RTKDataFormat.Any ? Strings.OptionAutomatic : eFormat.ToString().Replace('_', ' '));
		}

		public static RTKDataFormat GetRTKDataFormatEnumValue(EnumListItem item)
		{
			// The cast does not check that the value is one of the listed formats.
			return (RTKDataFormat)item.BaseValue;
		}

		public static EnumListItem[] GetRTKNetworkTypeListItems()
		{
			return Array.ConvertAll(s_arrNetworkTypes, e => GetRTKNetworkTypeListItem(e));
		}

		public static EnumListItem GetRTKNetworkTypeListItem(RTKNetworkType eType)
		{
			return new EnumListItem((int)eType, eType == RTKNetworkType.Auto ? Strings.OptionAutomatic : eType.ToString());
		}

		public static RTKNetworkType GetRTKNetworkTypeEnumValue(EnumListItem item)
		{
			return (RTKNetworkType)item.BaseValue;
		}

		/// <summary>
		/// The antennas of the antenna list (list.ant in the assets), by their IGS name.
		/// </summary>
		public static ListItem[] GetReferenceAntennaList()
		{
			List<ListItem> lstItems = new List<ListItem>();
			// Opening the asset is not guarded, so a missing file throws to the caller.
			using (StreamReader reader = new StreamReader(Android.App.Application.Context.Assets.Open(c_strAntennaFile)))
			{
				string strLine;
				while ((strLine = reader.ReadLine()) != null)
				{
					// Blank lines and lines starting with "#" (after leading spaces) are skipped.
					if (strLine.Trim().Length == 0 || strLine.TrimStart().StartsWith("#"))
						continue;
					// Only the text before the first ';' is kept, and it is passed as both
					// arguments. A line without ';' is taken whole, and duplicate names are all
					// kept.
					string strName = strLine.Split(';')[0].Trim();
					lstItems.Add(new ListItem(strName, strName));
				}
			}
			return lstItems.ToArray();
		}
	}
}
