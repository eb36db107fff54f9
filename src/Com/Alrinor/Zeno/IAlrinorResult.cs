/*
 * Declares the managed binding for a Java result object, returned by calls such as the raw data
 * logger's, that reports success or failure, an int error code and an error message.
 */
using System;

using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno
{
	[Register ("com/alrinor/zeno/IAlrinorResult", "", "Com.Alrinor.Zeno.IAlrinorResultInvoker")]
	public partial interface IAlrinorResult : IInterface, IJavaObject, IDisposable
	{

		/// <summary>
		/// HasFailed and HasSucceeded are separate Java calls; this interface does not derive one
		/// from the other.
		/// </summary>
		[Register ("HasFailed", "()Z", "GetHasFailedHandler:Com.Alrinor.Zeno.IAlrinorResultInvoker, SurveyEngines")]
		bool HasFailed ();

		[Register ("HasSucceeded", "()Z", "GetHasSucceededHandler:Com.Alrinor.Zeno.IAlrinorResultInvoker, SurveyEngines")]
		bool HasSucceeded ();

		[Register ("GetErrorCode", "()I", "GetGetErrorCodeHandler:Com.Alrinor.Zeno.IAlrinorResultInvoker, SurveyEngines")]
		int GetErrorCode ();

		/// <summary>
		/// The message is returned as a plain string.
		/// </summary>
		[Register ("GetErrorMessage", "()Ljava/lang/String;", "GetGetErrorMessageHandler:Com.Alrinor.Zeno.IAlrinorResultInvoker, SurveyEngines")]
		string GetErrorMessage ();

	}
}
