/*
 * Single sonar sensor measurement system. Both constructors run init, which sets a fixed Id and
 * Name and leaves the driver list empty. Only a newly created instance defaults MeasurePosition to
 * true. Settings are persisted by the base class to their own file under the application data
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace ALRINOR.Zeno.Measuring
{
	[Serializable]
	public class MeasurementSystemSonarSensors : MeasurementSystem<MeasurementSystemSonarSensors>, IMeasurementSystem, ISerializable
	{
		private static IMeasurementSystem s_Instance;

		#region Constructors

		private MeasurementSystemSonarSensors ()
		{
			this.MeasurePosition = true;

			init ();
		}

		/// <summary>
		/// Used when BinaryFormatter deserializes the settings file; the stored MeasurePosition
		/// replaces the default here.
		/// </summary>
		protected MeasurementSystemSonarSensors (SerializationInfo info, StreamingContext context) : base (info, context)
		{
			init ();
		}

		private void init ()
		{
			this.Id = new Guid ("{60E10AFC-D014-451F-A504-C9FA9AE9A675}");
			this.Name = "Sonar Sensor";

			// No drivers are registered, so GetDrivers returns an empty list.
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

		protected override string SettingsFile { get { return string.Format ("{0}{1}.{1}Alrinor Geosystems{1}Zeno{1}Settings{1}SonarSensorSettings.bin", SystemUtilities.SysUtil.ApplicationDataFolder, Path.DirectorySeparatorChar); } }

		#endregion

		#region Properties

		public static IMeasurementSystem Instance
		{
			// Created on first access; later reads return the same object.
			get { return s_Instance ?? (s_Instance = new MeasurementSystemSonarSensors ()); }
		}
		#endregion
}
}
