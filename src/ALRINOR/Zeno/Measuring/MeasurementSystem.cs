/*
 * Base class for the measurement systems. T is the concrete system type, which a device must
 * report before it is accepted. Each system holds one device plus an active flag and a
 * measure-position flag. Only these three values are serialized, through ISerializable and
 * BinaryFormatter, to the subclass's SettingsFile. The Device setter moves event subscriptions
 * from the old device to the new one, so device value changes are passed on as OnValuesChanged and
 * connects and disconnects become notifications. Activate connects only once until Deactivate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ALRINOR.Zeno.Framework;
using log4net;

namespace ALRINOR.Zeno.Measuring
{
	public abstract class MeasurementSystem<T> : ISerializable, IMeasurementSystemEvents
	{
		protected static ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod ().DeclaringType);

		private Guid m_guid;
		private string m_strName;
		private string m_strDescription;
		private IMeasurementDevice m_Device;
		private INotificationManager m_NotificationManager;
		
		/// <summary>
		/// Filled by each subclass's init; GetDrivers hands out this list itself.
		/// </summary>
		protected List<IMeasurementDeviceDriver> m_lstDrivers;

		/// <summary>
		/// Persisted; it reports the last saved state through IsActive.
		/// </summary>
		private bool m_bActive;
		/// <summary>
		/// Memory only, so after loading, IsActive can be true while Activate will still connect
		/// the device.
		/// </summary>
		private bool m_bActivated;
		private bool m_bMeasurePosition;

		#region Constructors

		protected MeasurementSystem()
		{
		}

		/// <summary>
		/// Id and Name are not stored; subclasses set them again in their own constructors.
		/// </summary>
		protected MeasurementSystem(SerializationInfo info, StreamingContext context)
		{
			this.m_bActive = info.GetBoolean("Active");

			this.m_Device = info.GetValue("Device", typeof(IMeasurementDevice)) as IMeasurementDevice;

			try
			{
				// A stored stream without MeasurePosition makes GetBoolean throw, which is
				// swallowed and leaves false.
				this.m_bMeasurePosition = info.GetBoolean("MeasurePosition");
			}
			catch
			{
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Uses the system name for the title and the device name for the text, through the same
		/// format string.
		/// </summary>
		private void OnDeviceConnected()
		{
			(m_NotificationManager ?? NotificationManager.GetInstance()).Add(new Notification(string.Format(SurveyEngines.Strings.NfRTKConnectMsg, m_strName), string.Format(SurveyEngines.Strings.NfRTKConnectMsg, m_Device.Name)));
		}

		private void OnDeviceDisconnected()
		{
			(m_NotificationManager ?? NotificationManager.GetInstance()).Add(new Notification(string.Format(SurveyEngines.Strings.NfRTKDisconnectMsg, m_strName), string.Format(SurveyEngines.Strings.NfRTKDisconnectMsg, m_Device.Name)));
		}

		private void InvokeOnActivated ()
		{
			try
			{
				if (OnActivated != null)
					OnActivated ((IMeasurementSystem)this);
			}
			catch (Exception ex)
			{
				log.Error (ex);
			}
		}

		private void InvokeOnDeactivated ()
		{
			try
			{
				if (OnDeactivated != null)
					OnDeactivated ((IMeasurementSystem)this);
			}
			catch (Exception ex)
			{
				log.Error (ex);
			}
		}

		private void InvokeOnValuesChanged ()
		{
			try
			{
				if (OnValuesChanged != null)
					OnValuesChanged ((IMeasurementSystem)this);
			}
			catch (Exception ex)
			{
				log.Error (ex);
			}
		}
	
#endregion

#region Protected Methods

		/// <summary>
		/// Full path of the binary settings file, used by both Load and Save.
		/// </summary>
		protected abstract string SettingsFile { get; }

#endregion

#region Public Methods

		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue ("Device", this.m_Device);
			info.AddValue ("Active", this.m_bActive);
			info.AddValue ("MeasurePosition", this.m_bMeasurePosition);
		}

		#endregion

		#region Properties

		public Guid Id
		{
			get { return this.m_guid; }
			protected set { this.m_guid = value; }
		}

		public string Name
		{
			get { return this.m_strName; }
			protected set { this.m_strName = value; }
		}

		public string Description
		{
			get { return this.m_strDescription; }
			protected set { this.m_strDescription = value; }
		}

		public IMeasurementDevice Device
		{
			get { return this.m_Device; }

			set
			{
				// A device whose MeasurementSystem is not T is rejected; null is allowed and just
				// detaches the current device.
				if (value != null && !(value.MeasurementSystem is T))
					throw new Exception();

				IMeasurementDeviceEvents MeasurementDeviceEvents;

				// Handlers are removed from the old device first, so it can no longer raise events
				// on this system after being replaced.
				MeasurementDeviceEvents = this.m_Device as IMeasurementDeviceEvents;

				if (MeasurementDeviceEvents != null)
				{
					MeasurementDeviceEvents.OnValuesChanged -= this.InvokeOnValuesChanged;
					MeasurementDeviceEvents.OnConnected -= this.OnDeviceConnected;
					MeasurementDeviceEvents.OnDisconnected -= this.OnDeviceDisconnected;
				}

				this.m_Device = value;

				MeasurementDeviceEvents = this.m_Device as IMeasurementDeviceEvents;

				if (MeasurementDeviceEvents != null)
				{
					MeasurementDeviceEvents.OnValuesChanged += this.InvokeOnValuesChanged;
					MeasurementDeviceEvents.OnConnected += this.OnDeviceConnected;
					MeasurementDeviceEvents.OnDisconnected += this.OnDeviceDisconnected;
				}
			}
		}

		public bool MeasurePosition
		{
			get { return this.m_bMeasurePosition; }
			set { this.m_bMeasurePosition = value; }
		}

		#endregion

#region Public Methods

		public void Load ()
		{
			// Does nothing when the file is absent, so the defaults set by the subclass
			// constructor remain.
			if (File.Exists (SettingsFile))
			{
				BinaryFormatter formatter = new BinaryFormatter ();

				using (FileStream fileStream = new FileStream (SettingsFile, FileMode.Open, FileAccess.Read))
				{
					// Deserializing creates a separate instance; its values are copied into this
					// one so the singleton keeps its identity.
					MeasurementSystem<T> system = (MeasurementSystem<T>)formatter.Deserialize (fileStream);

					// Assigned through the property so the loaded device gets this system's event
					// handlers.
					this.Device = system.m_Device;
					this.m_bActive = system.m_bActive;
					this.m_bMeasurePosition = system.m_bMeasurePosition;
				}
			}
		}

		public void Save ()
		{
			BinaryFormatter formatter = new BinaryFormatter ();
			// For example, "Settings.bin" becomes "Settings.tmp". The file is written in full
			// before it replaces the real settings file.
			string strWorkFile = SettingsFile.Replace (Path.GetExtension (SettingsFile), ".tmp");

			using (FileStream fileStream = File.Create (strWorkFile))
			{
				// Because the class implements ISerializable, the formatter calls GetObjectData,
				// so only device, active and measure-position flags are written.
				formatter.Serialize (fileStream, this);
			}
			File.Copy (strWorkFile, SettingsFile, true);
			File.Delete (strWorkFile);
		}

		public void Activate ()
		{
			// Repeated calls do nothing until Deactivate clears m_bActivated.
			if (!this.m_bActivated)
			{
				if (this.m_Device != null)
					this.m_Device.Connect ();

				this.m_bActive = true;
				this.m_bActivated = true;

				this.InvokeOnActivated ();
			}
		}

		/// <summary>
		/// Runs even when not activated: it disconnects, clears device values and raises
		/// OnDeactivated every time.
		/// </summary>
		public virtual void Deactivate ()
		{
			if (this.m_Device != null)
			{
				this.m_Device.Disconnect ();
				this.m_Device.ClearValues ();
			}

			this.m_bActive = false;
			this.m_bActivated = false;

			this.InvokeOnDeactivated ();
		}

		public bool IsActive ()
		{
			return this.m_bActive;
		}

		public IEnumerable<IMeasurementDeviceDriver> GetDrivers ()
		{
			return this.m_lstDrivers;
		}

		#endregion

#region IMeasurementSystemEvents

		public event MeasurementSystemEvents.OnActivatedHandler OnActivated;
		public event MeasurementSystemEvents.OnDeactivatedHandler OnDeactivated;
		public event MeasurementSystemEvents.OnValuesChangedHandler OnValuesChanged;

		#endregion
}
}
