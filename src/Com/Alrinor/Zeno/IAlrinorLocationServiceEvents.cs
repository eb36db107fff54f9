/*
 * Declares the managed binding for a Java callback interface that delivers three kinds of event:
 * NMEA messages as strings, position fixes as primitive values, and satellite status as parallel
 * arrays plus three int masks.
 */
using System;

using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno
{
	[Register ("com/alrinor/zeno/IAlrinorLocationServiceEvents", "", "Com.Alrinor.Zeno.IAlrinorLocationServiceEventsInvoker")]
	public partial interface IAlrinorLocationServiceEvents : IInterface, IJavaObject, IDisposable
	{

		/// <summary>
		/// (Ljava/lang/String;)V means one Java string argument and no return value.
		/// </summary>
		[Register ("OnNMEAMessage", "(Ljava/lang/String;)V", "GetOnNMEAMessage_Ljava_lang_String_Handler:Com.Alrinor.Zeno.IAlrinorLocationServiceEventsInvoker, SurveyEngines")]
		void OnNMEAMessage (string nmeaMsg);

		/// <summary>
		/// The position arrives as separate primitive values, not as an IAlrinorPosition. Speed,
		/// bearing and accuracy are floats.
		/// </summary>
		[Register ("OnPositionChanged", "(DDDFFF)V", "GetOnPositionChanged_DDDFFFHandler:Com.Alrinor.Zeno.IAlrinorLocationServiceEventsInvoker, SurveyEngines")]
		void OnPositionChanged (double latitude, double longitude, double altitude, float speed, float bearing, float accuracy);

		/// <summary>
		/// (I[I[F[F[FIII)V means an int count, one int array, three float arrays and three trailing
		/// ints; the arrays hold per-satellite values, and each mask is a single int.
		/// </summary>
		[Register ("OnSatellitesChanged", "(I[I[F[F[FIII)V", "GetOnSatellitesChanged_I_arrayI_arrayF_arrayF_arrayF_IIIHandler:Com.Alrinor.Zeno.IAlrinorLocationServiceEventsInvoker, SurveyEngines")]
		void OnSatellitesChanged (int svCount, int[] prns, float[] snrs, float[] elevations, float[] azimuths, int ephemerisMask, int almanacMask, int usedInFixMask);

	}
}
