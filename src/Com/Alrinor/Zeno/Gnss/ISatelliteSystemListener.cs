using System;

using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno.Gnss
{
	[Register ("com/alrinor/zeno/gnss/ISatelliteSystemListener", "", "Com.Alrinor.Zeno.Gnss.ISatelliteSystemListenerInvoker")]
	public partial interface ISatelliteSystemListener : IInterface, IJavaObject, IDisposable
	{

		/// <summary>
		/// This carries the same per-satellite arrays as
		/// IAlrinorLocationServiceEvents.OnSatellitesChanged, without the three mask arguments.
		/// </summary>
		[Register ("OnSatellitesChanged", "(I[I[F[F[F)V", "GetOnSatellitesChanged_I_arrayI_arrayF_arrayF_arrayF_arrayFHandler:Com.Alrinor.Zeno.Gnss.ISatelliteSystemListenerInvoker, SurveyEngines")]
		void OnSatellitesChanged (int svCount, int[] prns, float[] snrs, float[] elevations, float[] azimuths);

	}
}
