/*
 * Declares the managed binding for a Java raw data logger interface. Each Register attribute pairs
 * a C# method with a Java method name and JNI signature, and names the invoker handler the Android
 * runtime uses to dispatch the call. The interface can read the logging state and storage name,
 * set the storage name, start and stop logging, and start, abort or stop a point occupation. Every
 * state-changing call returns an IAlrinorResult.
 */
using System;

using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno.Gnss
{
	[Register ("com/alrinor/zeno/gnss/IAlrinorRawDataLogger", "", "Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLoggerInvoker")]
	public partial interface IAlrinorRawDataLogger : IInterface, IJavaObject, IDisposable
	{

		/// <summary>
		/// The JNI signature ()Z means no arguments and a Java boolean result.
		/// </summary>
		[Register ("IsLogging", "()Z", "GetIsLoggingHandler:Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLoggerInvoker, SurveyEngines")]
		bool IsLogging ();

		/// <summary>
		/// The name is read as a plain string. Setting it reports success or failure through an
		/// IAlrinorResult.
		/// </summary>
		[Register ("GetStorageName", "()Ljava/lang/String;", "GetGetStorageNameHandler:Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLoggerInvoker, SurveyEngines")]
		string GetStorageName ();

		/// <summary>
		/// Calls that can fail return an IAlrinorResult rather than throwing, so check HasFailed on
		/// it.
		/// </summary>
		[Register ("SetStorageName", "(Ljava/lang/String;)Lcom/alrinor/zeno/IAlrinorResult;", "GetSetStorageName_Ljava_lang_String_Handler:Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLoggerInvoker, SurveyEngines")]
		Com.Alrinor.Zeno.IAlrinorResult SetStorageName (string strStorage);

		/// <summary>
		/// ()Lcom/alrinor/zeno/IAlrinorResult; means no arguments, with the outcome returned as an
		/// IAlrinorResult object.
		/// </summary>
		[Register ("StartLogging", "()Lcom/alrinor/zeno/IAlrinorResult;", "GetStartLoggingHandler:Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLoggerInvoker, SurveyEngines")]
		Com.Alrinor.Zeno.IAlrinorResult StartLogging ();

		[Register ("StopLogging", "()Lcom/alrinor/zeno/IAlrinorResult;", "GetStopLoggingHandler:Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLoggerInvoker, SurveyEngines")]
		Com.Alrinor.Zeno.IAlrinorResult StopLogging ();

		/// <summary>
		/// Takes no arguments; the point ID is supplied only when the occupation is stopped.
		/// </summary>
		[Register ("StartPointOccupation", "()Lcom/alrinor/zeno/IAlrinorResult;", "GetStartPointOccupationHandler:Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLoggerInvoker, SurveyEngines")]
		Com.Alrinor.Zeno.IAlrinorResult StartPointOccupation ();

		/// <summary>
		/// Unlike StopPointOccupation, this takes no point ID.
		/// </summary>
		[Register ("AbortPointOccupation", "()Lcom/alrinor/zeno/IAlrinorResult;", "GetAbortPointOccupationHandler:Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLoggerInvoker, SurveyEngines")]
		Com.Alrinor.Zeno.IAlrinorResult AbortPointOccupation ();

		/// <summary>
		/// (Ljava/lang/String;) means a single Java string argument, here the ID for the occupied
		/// point.
		/// </summary>
		[Register ("StopPointOccupation", "(Ljava/lang/String;)Lcom/alrinor/zeno/IAlrinorResult;", "GetStopPointOccupation_Ljava_lang_String_Handler:Com.Alrinor.Zeno.Gnss.IAlrinorRawDataLoggerInvoker, SurveyEngines")]
		Com.Alrinor.Zeno.IAlrinorResult StopPointOccupation (string strPointID);

	}
}
