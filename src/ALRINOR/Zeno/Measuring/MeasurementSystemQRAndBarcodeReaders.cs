/*
 * Single QR and barcode reader measurement system. Both constructors run init, which sets a fixed
 * Id and Name and leaves the driver list empty. A newly created instance does not measure position
 * by default. Settings are persisted by the base class to a file under the application data
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace ALRINOR.Zeno.Measuring
{
	[Serializable]
	public class MeasurementSystemQRAndBarcodeReaders : MeasurementSystem<MeasurementSystemQRAndBarcodeReaders>, IMeasurementSystem, ISerializable
	{
		private static IMeasurementSystem s_Instance;

		#region Constructors

		private MeasurementSystemQRAndBarcodeReaders ()
		{
			this.MeasurePosition = false;

			init ();
		}

		/// <summary>
		/// Used when BinaryFormatter deserializes the settings file; init gives that object its Id,
		/// Name and empty driver list.
		/// </summary>
		protected MeasurementSystemQRAndBarcodeReaders (SerializationInfo info, StreamingContext context) : base (info, context)
		{
			init ();
		}

		private void init ()
		{
			this.Id = new Guid ("{AAD532B0-F2EA-47EE-B00A-5B915E2786A1}");
			this.Name = "QR & Barcode Reader";

			// No drivers are registered, so GetDrivers returns an empty list rather than null.
			this.m_lstDrivers = new List<IMeasurementDeviceDriver> { };
		}

		#endregion

		#region Public Methods

		public new void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
		}

		#endregion

		#region Protected Properties

		protected override string SettingsFile { get { return string.Format ("{0}{1}.{1}Alrinor Geosystems{1}Zeno{1}Settings{1}QRAndBarcodeSettings.bin", SystemUtilities.SysUtil.ApplicationDataFolder, Path.DirectorySeparatorChar); } }

		#endregion

		#region Properties

		/// <summary>
		/// Created on first access; later reads return the same object.
		/// </summary>
		public static IMeasurementSystem Instance
		{
			get { return s_Instance ?? (s_Instance = new MeasurementSystemQRAndBarcodeReaders ()); }
		}
		#endregion
}
}
