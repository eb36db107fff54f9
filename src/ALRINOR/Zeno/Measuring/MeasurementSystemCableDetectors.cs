/*
 * Single cable-detector measurement system. Both the private constructor and the deserializing
 * constructor run init. init sets the fixed Id and Name, initializes the three cable-locator
 * drivers with this system and lists them as its drivers. Only a newly created instance defaults
 * MeasurePosition to true; a deserialized one keeps the stored value. Settings go to a file under
 * the application data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace ALRINOR.Zeno.Measuring
{
	[Serializable]
	public class MeasurementSystemCableDetectors : MeasurementSystem<MeasurementSystemCableDetectors>, IMeasurementSystem, ISerializable
	{
		private static IMeasurementSystem s_Instance;

		#region Constructors

		private MeasurementSystemCableDetectors ()
		{
			this.MeasurePosition = true;

			init ();
		}
	
		/// <summary>
		/// Used by BinaryFormatter during Load; init runs here too so the deserialized object gets
		/// Id, Name and drivers.
		/// </summary>
		protected MeasurementSystemCableDetectors (SerializationInfo info, StreamingContext context) : base (info, context)
		{
			init ();
		}

		private void init ()
		{
			this.Id = new Guid ("{F23EC1A4-1FD8-4110-AD0B-D1619D51FAB5}");
			this.Name = SurveyDevices.Strings.SensorCategoryCableDetectorName;

			// Each driver receives this system before the driver list refers to its Instance.
			CableDetectors.AlrinorUltraCableLocatorDeviceDriver.Init (this);
			CableDetectors.RadiodetectionCableLocatorDeviceDriver.Init (this);
			CableDetectors.Dynatel3MCableLocatorDeviceDriver.Init (this);

			this.m_lstDrivers = new List<IMeasurementDeviceDriver> { CableDetectors.AlrinorUltraCableLocatorDeviceDriver.Instance, CableDetectors.RadiodetectionCableLocatorDeviceDriver.Instance, CableDetectors.Dynatel3MCableLocatorDeviceDriver.Instance };
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Redeclaring ISerializable maps the interface to this method, which only forwards to the
		/// base.
		/// </summary>
		public new void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
		}

		#endregion

		#region Protected Properties

		/// <summary>
		/// Resolves to &lt;ApplicationDataFolder&gt;/./Alrinor
		/// Geosystems/Zeno/Settings/CableLocatorSettings.bin.
		/// </summary>
		protected override string SettingsFile { get { return string.Format ("{0}{1}.{1}Alrinor Geosystems{1}Zeno{1}Settings{1}CableLocatorSettings.bin", SystemUtilities.SysUtil.ApplicationDataFolder, Path.DirectorySeparatorChar); } }

		#endregion

		#region Properties

		/// <summary>
		/// Created on first access by the private constructor; later reads return the same object.
		/// </summary>
		public static IMeasurementSystem Instance
		{
			get { return s_Instance ?? (s_Instance = new MeasurementSystemCableDetectors ()); }
		}
		#endregion
}
}
