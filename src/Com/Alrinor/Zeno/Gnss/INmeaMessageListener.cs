using System;

using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno.Gnss
{
	[Register ("com/alrinor/zeno/gnss/INmeaMessageListener", "", "Com.Alrinor.Zeno.Gnss.INmeaMessageListenerInvoker")]
	public partial interface INmeaMessageListener : IInterface, IJavaObject, IDisposable
	{

		/// <summary>
		/// One NMEA message arrives per call as a string. The callback name matches the one in
		/// IAlrinorLocationServiceEvents.
		/// </summary>
		[Register ("OnNMEAMessage", "(Ljava/lang/String;)V", "GetOnNMEAMessage_Ljava_lang_String_Handler:Com.Alrinor.Zeno.Gnss.INmeaMessageListenerInvoker, SurveyEngines")]
		void OnNMEAMessage (string strMsg);

	}
}
