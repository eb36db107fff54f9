/*
 * Adapts the platform's GPS location service to the survey device and GNSS interfaces. Connect
 * requests GPS fixes at most once a second on the main looper. Each fix reaches OnLocationChanged,
 * which updates one reused GNSSPosition in radians, lowers the altitude by the antenna height,
 * derives per-axis deviations from the accuracy and raises OnNewPosition. Setters raise change
 * events through Fire helpers that log subscriber exceptions. Occupation and averaged measurement
 * throw NotSupportedException, and satellite counts are answered only for GPS.
 */
using System;
using ALRINOR.Zeno.Utilities;
using ALRINOR.Zeno.GNSS;
using Android.Locations;
using Android.OS;
using Android.App;
using Android.Runtime;
using System.Runtime.CompilerServices;

namespace ALRINOR.Zeno.GNSS.Devices
{
    class GeneralLocationProvider : Java.Lang.Object, ISurveyDevice2, IGNSSDevice, ILocationListener
	{
        #region " private variables "

        /// <summary>
        /// This is π/180; multiplying a longitude of 90 degrees by it gives about 1.5708 radians.
        /// </summary>
        private const double c_dDegToRadFactor = 0.017453292519943295;
        private int m_nNumVisibleSats;
        private bool m_bConnected;
        /// <summary>
        /// Subtracted from each fix's altitude in OnLocationChanged, so changing it affects only
        /// later fixes.
        /// </summary>
        private double m_dAntennaHeight;

        /// <summary>
        /// NaN means no accuracy is known; otherwise it holds the last accuracy that passed the
        /// StdDevPosition change threshold.
        /// </summary>
        private double m_dStdDevPosition = Double.NaN;

        private Ports.IVirtualPort m_Port;
        private GNSS.IGNSSAntenna m_RoverAntenna;
        private GNSS.IGNSSAntenna m_ReferenceAntenna;
        private GNSS.GNSSSolutionType m_ePositionType;
        /// <summary>
        /// Assigned only in Connect, so Disconnect requires a prior Connect.
        /// </summary>
        private LocationManager m_lm;
        /// <summary>
        /// Created on the first fix and then updated in place, so subscribers receive the same
        /// object each time and later see its new values.
        /// </summary>
        private GNSS.GNSSPosition m_CurrentPosition;
        
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
        
        public GeneralLocationProvider()
        {
        }

        #region "fire events"
        /// <summary>
        /// Each Fire helper invokes its event only when there are subscribers and logs exceptions
        /// instead of passing them on; a throwing subscriber still stops later subscribers of that
        /// event for that call.
        /// </summary>
        private void FireOnConnect()
		{
			if(OnConnect != null)
			{
				try
				{
					OnConnect();
				}
				catch (Exception ex)
				{
					log.Error(ex);
				}
			}
		}

		private void FireOnConnected()
		{
			if(OnConnected != null)
			{
				try
				{
					OnConnected();
				}
				catch (Exception ex)
				{
					log.Error(ex);
				}
			}
		}

		private void FireOnDisconnect()
		{
			if(OnDisconnect != null)
			{
				try
				{
					OnDisconnect();
				}
				catch (Exception ex)
				{
					log.Error(ex);
				}
			}
		}

		private void FireOnDisconnected()
		{
			if(OnDisconnected != null)
			{
				try
				{
					OnDisconnected();
				}
				catch (Exception ex)
				{
					log.Error(ex);
				}
			}

		}

        private void FireOnPositionLost()
        {
            if (OnPositionLost != null)
            {
                try
                {
                    OnPositionLost();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        private void FireOnRoverAntennaChanged()
        {
            if (OnRoverAntennaChanged != null)
            {
                try
                {
                    OnRoverAntennaChanged();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        private void FireOnReferenceAntennaChanged()
        {
            if (OnReferenceAntennaChanged != null)
            {
                try
                {
                    OnReferenceAntennaChanged();
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }

        }

        private void FireOnNewPosition(GNSS.IGNSSPosition pos)
        {
            if (OnNewPosition != null)
            {
                try
                {
                    OnNewPosition(pos);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        private void FireOnAntennaHeightChanged(double dAntHeight)
        {
            if (OnAntennaHeightChanged != null)
            {
                try
                {
                    OnAntennaHeightChanged(dAntHeight);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        private void FireOnPositionTypeChanged(GNSS.GNSSSolutionType ePosType)
        {
            if (OnPositionTypeChanged != null)
            {
                try
                {
                    OnPositionTypeChanged(ePosType);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }

        private void FireOnPositionAccuracyChanged(double dStdDev)
        {
            if (OnPositionAccuracyChanged != null) {
                try
                {
                    OnPositionAccuracyChanged(dStdDev);
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                }
            }
        }
        #endregion
        #region ISurveyDevice Members

        public string Name
        {
            get { return SystemInfo.GetSystemName();; }
        }

        public Ports.IVirtualPort Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }

        public string SerialNumber
        {
            get { return Build.Serial; }
        }

        public void Connect()
        {
            // OnConnect is raised before the service check, so it fires even when Connect then
            // throws.
            FireOnConnect();

            LocationManager systemService = Application.Context.GetSystemService("location") as LocationManager;
            m_lm = (LocationManager)(systemService);
            
            if (SystemInfo.IsLocationEnabled())
            {
                // Requests fixes at least 1000 ms apart with no minimum distance, delivered on the
                // main looper, so OnLocationChanged runs on the UI thread.
                m_lm.RequestLocationUpdates(LocationManager.GpsProvider,
                                            1000L,
                                            0.0f,
                                            this,
                                            Looper.MainLooper);
            }
            else
            {
                // Throwing here skips setting m_bConnected and raising OnConnected, leaving
                // IsConnected false.
                throw new Exception("GPS provider not enabled.");
            }

            m_bConnected = true;
            FireOnConnected();
        }

        public void Disconnect()
        {
            FireOnDisconnect();
            m_lm.RemoveUpdates(this);
            // Cleared between OnDisconnect and OnDisconnected, so handlers of the first still see
            // IsConnected return true.
            m_bConnected = false;
            FireOnDisconnected();
        }

        public bool IsConnected()
        {
            return m_bConnected;
        }

        public Guid DriverID
        {
            get
            {
                return AlrinorSurveyDeviceDriverIDs.GNSS.GeneralAntenna;
            }
        }

        #endregion

        #region ISurveyDeviceInfo Members

        public string FirmwareVersion
        {
            get { return ""; }
        }

        #endregion

        #region IGNSSDevice Members

        public GNSS.IGNSSAntenna ReferenceAntenna
        {
            get
            {
                return m_ReferenceAntenna;
            }
            set
            {
                // Antenna setters raise their change event on every assignment, even when the same
                // antenna is assigned again.
                m_ReferenceAntenna = value;
                FireOnReferenceAntennaChanged();
            }
        }

        public GNSS.IGNSSAntenna RoverAntenna
        {
            get
            {
                return m_RoverAntenna;
            }
            set
            {
                m_RoverAntenna = value;
                FireOnRoverAntennaChanged();
            }
        }

        public GNSS.GNSSSensorType SensorType
        {
            // Always reports itself as a rover receiver that supports GPS only.
            get { return GNSSSensorType.Rover; }
        }

        public GNSS.GNSSSystemFlag SupportedSatelliteSystems
        {
            get { return GNSSSystemFlag.GPS; }
        }

        public void Reset()
        {
        }

        #endregion

        #region IGNSSPositioningSystem Members

        public double AntennaHeight
        {
            get
            {
                return m_dAntennaHeight;
            }
            set
            {
                // Raises OnAntennaHeightChanged on every set, unlike PositionType and
                // StdDevPosition, which compare first.
                m_dAntennaHeight = value;
                FireOnAntennaHeightChanged(m_dAntennaHeight);
            }
        }

        public GNSS.IGNSSPosition Position
        {
            get { return m_CurrentPosition; }
        }

        public GNSS.GNSSSolutionType PositionType
        {
            get { return m_ePositionType; }
            set
            {
                // Raises OnPositionTypeChanged only on a real change, so repeated fixes of the
                // same type stay quiet.
                if (m_ePositionType != value)
                {
                    m_ePositionType = value;
                    FireOnPositionTypeChanged(m_ePositionType);
                }
            }
        }

        public double StdDevHeight
        {
            // Height accuracy is never reported, so this is always NaN.
            get { return Double.NaN; }
        }

        public double StdDevPosition
        {
            get { return m_dStdDevPosition; }
            set {
                //check if new value is different from old one...
                double dNewVal = value;
                // Fires when the value switches between NaN and a number, or moves by more than
                // 0.005. Going from 3.000 to 3.004 stays silent while 3.000 to 3.006 fires, and
                // NaN to NaN never fires because comparisons with NaN are false.
                if ((Double.IsNaN(dNewVal) && (!Double.IsNaN(m_dStdDevPosition))) ||
                    ((!Double.IsNaN(dNewVal)) && (Double.IsNaN(m_dStdDevPosition))) ||
                    (Math.Abs(m_dStdDevPosition - dNewVal) > 0.005))
                {
                    m_dStdDevPosition = dNewVal;
                    FireOnPositionAccuracyChanged(m_dStdDevPosition);
                }
            }
        }

        public void AbortPointOccupation()
        {
            throw new NotSupportedException();
        }

        public void MeasurePoint(int lNumObsToAverage, out GNSS.IGNSSPosition Pos, out GNSS.IGNSSObservation Obs)
        {
            throw new NotSupportedException();
        }

        public void StartPointOccupation()
        {
            throw new NotSupportedException();
        }

        public void StopPointOccupation(out GNSS.IGNSSPosition Pos, out GNSS.IGNSSObservation Obs)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IGNSSSatelliteInfoSystem Members

        public int QueryNumTrackedSatellites(GNSS.GNSSSystem System)
        {
            return 0;
        }

        public int QueryNumVisibleSatellites(GNSS.GNSSSystem System)
        {
            // Only GPS is answered; asking for any other system throws.
            if (System == GNSSSystem.GPS)
                return m_nNumVisibleSats;
            else throw new Exception("Not yet supported");
        }

        public System.Collections.Generic.IEnumerable<GNSS.IGNSSSatelliteInfo> GetSatellites()
        {
            // Returns null rather than an empty sequence, so callers must check before
            // enumerating.
            return null;
        }

        #endregion

        #region IGNSSDeviceEvents Members

        public event GNSSDeviceEvents.OnRoverAntennaChangedEventHandler OnRoverAntennaChanged;
        public event GNSSDeviceEvents.OnReferenceAntennaChangedEventHandler OnReferenceAntennaChanged;

        #endregion

        #region ISurveyDeviceEvents Members

        public event SurveyDeviceEvents.OnConnectEventHandler OnConnect;
        public event SurveyDeviceEvents.OnConnectedEventHandler OnConnected;
        public event SurveyDeviceEvents.OnDisconnectEventHandler OnDisconnect;
        public event SurveyDeviceEvents.OnDisconnectedEventHandler OnDisconnected;

        #endregion

        #region IGNSSPositioningSystemEvents Members

        public event GNSSPositioningSystemEvents.OnAntennaHeightChangedEventHandler OnAntennaHeightChanged;
        public event GNSSPositioningSystemEvents.OnDOPValuesChangedEventHandler OnDOPValuesChanged;
        public event GNSSPositioningSystemEvents.OnNewPositionEventHandler OnNewPosition;
        public event GNSSPositioningSystemEvents.OnPositionAccuracyChangedEventHandler OnPositionAccuracyChanged;
        public event GNSSPositioningSystemEvents.OnPositionLostEventHandler OnPositionLost;
        public event GNSSPositioningSystemEvents.OnPositionTypeChangedEventHandler OnPositionTypeChanged;

        #endregion

        #region IGNSSSatelliteInfoSystemEvents Members

        public event GNSSSatelliteInfoSystemEvents.OnTrackedSatellitesChangedEventHandler OnTrackedSatellitesChanged;
        public event GNSSSatelliteInfoSystemEvents.OnVisibleSatellitesChangedEventHandler OnVisibleSatellitesChanged;
        public event GNSSSatelliteInfoSystemEvents.OnSatellitesInfoChangedEventHandler OnSatellitesInfoChanged;

        #endregion

        #region ILocationListener Members

		public void OnLocationChanged(Location loc)
		{
            try
            {
                if (m_CurrentPosition == null)
                {
                    m_CurrentPosition = new GNSS.GNSSPosition();
                }

                // Every fix is labelled MeasurementWithoutHeight; the change event fires only when
                // the type differs, as after OnProviderDisabled set Unknown.
                PositionType = GNSS.GNSSSolutionType.MeasurementWithoutHeight;

                // The raw accuracy becomes the horizontal deviation, or NaN when the fix carries
                // none.
                this.StdDevPosition = loc.HasAccuracy ? loc.Accuracy : Double.NaN;

                // Splits the accuracy over two axes so that the square root of dX² + dY² restores
                // it: an accuracy of 5 gives about 3.54 per axis.
                double dXY = loc.HasAccuracy ? loc.Accuracy / Math.Sqrt(2) : Double.NaN;
                double dZ = Double.NaN;

                m_CurrentPosition.SetStandardDeviations(dXY, dXY, dZ);

                // A fix altitude of 100 with antenna height 1.8 gives a height of 98.2; a fix
                // without altitude gets NaN rather than zero.
                m_CurrentPosition.SetCoordinates(GNSS.GNSSSolutionType.MeasurementWithoutHeight,
                   c_dDegToRadFactor * loc.Longitude,
                   c_dDegToRadFactor * loc.Latitude,
                   loc.HasAltitude ? loc.Altitude - m_dAntennaHeight : Double.NaN,
                   Double.NaN);

                if (OnNewPosition != null)
                {
                    FireOnNewPosition(m_CurrentPosition);
                }

            }
            catch (Exception ex)
            {
                // Errors while handling a fix are logged, not rethrown into the location callback.
                log.Error(ex);
            }
        }

		public void OnProviderDisabled(string provider)
		{
            // Resets the type to Unknown for any provider name, so the next fix raises
            // OnPositionTypeChanged again.
            PositionType = GNSS.GNSSSolutionType.Unknown;
		}

		public void OnProviderEnabled(string provider)
		{
		}
		
		public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
		{
		}

        #endregion
    }
}
