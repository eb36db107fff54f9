/*
 * Declares the managed binding for a Java callback interface that tells a position listener about
 * each new fix and about a lost position.
 */
using System;

using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno
{
	[Register ("com/alrinor/zeno/IAlrinorPositionListener", "", "Com.Alrinor.Zeno.IAlrinorPositionListenerInvoker")]
	public partial interface IAlrinorPositionListener : IInterface, IJavaObject, IDisposable
	{

		/// <summary>
		/// ()V means the callback carries no data.
		/// </summary>
		[Register ("OnPositionLost", "()V", "GetOnPositionLostHandler:Com.Alrinor.Zeno.IAlrinorPositionListenerInvoker, SurveyEngines")]
		void OnPositionLost ();

		/// <summary>
		/// The fix arrives as an IAlrinorPosition object.
		/// </summary>
		[Register ("OnPositionChanged", "(Lcom/alrinor/zeno/IAlrinorPosition;)V", "GetOnPositionChanged_Lcom_alrinor_zeno_IAlrinorPosition_Handler:Com.Alrinor.Zeno.IAlrinorPositionListenerInvoker, SurveyEngines")]
		void OnPositionChanged (Com.Alrinor.Zeno.IAlrinorPosition pos);

	}
}
