/*
 * Declares the managed binding for a Java location service interface. It offers a licence check, a
 * one-off read of the current position, a source of raw data loggers, and add/remove pairs for
 * four kinds of listener. Service event listeners are registered as a raw IBinder and get an int
 * token back, which removal needs together with the same binder. NMEA, position and satellite
 * listeners are added and removed by object, and each call reports a boolean. Each Register
 * attribute gives the Java name, JNI signature and invoker handler used to dispatch the call.
 */
using System;

using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno
{
	[Register ("com/alrinor/zeno/IAlrinorLocationService", "", "Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker")]
	public partial interface IAlrinorLocationService : IInterface, IJavaObject, IDisposable
	{

		/// <summary>
		/// ()Z means no arguments and a Java boolean result.
		/// </summary>
		[Register ("IsLicensed", "()Z", "GetIsLicensedHandler:Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker, SurveyEngines")]
		bool IsLicensed ();

		[Register ("AddServiceEventListener", "(Landroid/os/IBinder;)I", "GetAddServiceEventListener_Landroid_os_IBinder_Handler:Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker, SurveyEngines")]
		int AddServiceEventListener (Android.OS.IBinder binder);

		/// <summary>
		/// The signature (ILandroid/os/IBinder;)Z puts the token first and the binder second, and
		/// returns a boolean.
		/// </summary>
		[Register ("RemoveServiceEventListener", "(ILandroid/os/IBinder;)Z", "GetRemoveServiceEventListener_ILandroid_os_IBinder_Handler:Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker, SurveyEngines")]
		bool RemoveServiceEventListener (int token, Android.OS.IBinder binder);

		/// <summary>
		/// Returns a single IAlrinorPosition when called, instead of the stream of fixes a position
		/// listener receives.
		/// </summary>
		[Register ("GetCurrentPosition", "()Lcom/alrinor/zeno/IAlrinorPosition;", "GetGetCurrentPositionHandler:Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker, SurveyEngines")]
		Com.Alrinor.Zeno.IAlrinorPosition GetCurrentPosition ();

		/// <summary>
		/// The returned logger's state-changing calls report their outcome through IAlrinorResult
		/// rather than by throwing.
		/// </summary>
		[Register ("GetNewRawDataLogger", "()Lcom/alrinor/zeno/gnss/IAlrinorRawDataLogger;", "GetGetNewRawDataLoggerHandler:Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker, SurveyEngines")]
		Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLogger GetNewRawDataLogger ();

		/// <summary>
		/// The listener receives each NMEA message as one string through OnNMEAMessage.
		/// </summary>
		[Register ("AddNmeaMessageListener", "(Lcom/alrinor/zeno/gnss/INmeaMessageListener;)Z", "GetAddNmeaMessageListener_Lcom_alrinor_zeno_gnss_INmeaMessageListener_Handler:Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker, SurveyEngines")]
		bool AddNmeaMessageListener (Com.Alrinor.Zeno.Gnss.INmeaMessageListener listener);

		[Register ("RemoveNmeaMessageListener", "(Lcom/alrinor/zeno/gnss/INmeaMessageListener;)Z", "GetRemoveNmeaMessageListener_Lcom_alrinor_zeno_gnss_INmeaMessageListener_Handler:Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker, SurveyEngines")]
		bool RemoveNmeaMessageListener (Com.Alrinor.Zeno.Gnss.INmeaMessageListener listener);

		/// <summary>
		/// Position listeners get IAlrinorPosition objects. The service event listener gets the
		/// same fix as separate values.
		/// </summary>
		[Register ("AddPositionListener", "(Lcom/alrinor/zeno/IAlrinorPositionListener;)Z", "GetAddPositionListener_Lcom_alrinor_zeno_IAlrinorPositionListener_Handler:Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker, SurveyEngines")]
		bool AddPositionListener (Com.Alrinor.Zeno.IAlrinorPositionListener listener);

		/// <summary>
		/// Counterpart of AddPositionListener; it takes the same listener object and returns a
		/// boolean.
		/// </summary>
		[Register ("RemovePositionListener", "(Lcom/alrinor/zeno/IAlrinorPositionListener;)Z", "GetRemovePositionListener_Lcom_alrinor_zeno_IAlrinorPositionListener_Handler:Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker, SurveyEngines")]
		bool RemovePositionListener (Com.Alrinor.Zeno.IAlrinorPositionListener listener);

		/// <summary>
		/// A satellite system listener receives the per-satellite arrays without the ephemeris,
		/// almanac and used-in-fix masks.
		/// </summary>
		[Register ("AddSatelliteSystemListener", "(Lcom/alrinor/zeno/gnss/ISatelliteSystemListener;)Z", "GetAddSatelliteSystemListener_Lcom_alrinor_zeno_gnss_ISatelliteSystemListener_Handler:Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker, SurveyEngines")]
		bool AddSatelliteSystemListener (Com.Alrinor.Zeno.Gnss.ISatelliteSystemListener listener);

		/// <summary>
		/// Counterpart of AddSatelliteSystemListener, taking the same listener object.
		/// </summary>
		[Register ("RemoveSatelliteSystemListener", "(Lcom/alrinor/zeno/gnss/ISatelliteSystemListener;)Z", "GetRemoveSatelliteSystemListener_Lcom_alrinor_zeno_gnss_ISatelliteSystemListener_Handler:Com.Alrinor.Zeno.IAlrinorLocationServiceInvoker, SurveyEngines")]
		bool RemoveSatelliteSystemListener (Com.Alrinor.Zeno.Gnss.ISatelliteSystemListener listener);

	}
}
