/*
 * Declares the managed binding for a Java position object. It has getter and setter pairs for X,
 * Y, Z, an int position type, and double position and height accuracies, plus SetCoordinates to
 * set all three coordinates in one call. Each accessor is a separate Java method rather than a C#
 * property.
 */
using System;

using Android.OS;
using Android.Util;
using Android.Runtime;

namespace Com.Alrinor.Zeno
{
	[Register ("com/alrinor/zeno/IAlrinorPosition", "", "Com.Alrinor.Zeno.IAlrinorPositionInvoker")]
	public partial interface IAlrinorPosition : IInterface, IJavaObject, IDisposable
	{

		/// <summary>
		/// ()D means no arguments and a Java double result.
		/// </summary>
		[Register ("GetX", "()D", "GetGetXHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		double GetX ();

		/// <summary>
		/// (D)V means one double argument and no return value.
		/// </summary>
		[Register ("SetX", "(D)V", "GetSetX_DHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		void SetX (double dX);

		[Register ("GetY", "()D", "GetGetYHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		double GetY ();

		[Register ("SetY", "(D)V", "GetSetY_DHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		void SetY (double dY);

		[Register ("GetZ", "()D", "GetGetZHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		double GetZ ();

		[Register ("SetZ", "(D)V", "GetSetZ_DHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		void SetZ (double dZ);

		/// <summary>
		/// The type is a plain Java int (()I); this interface defines no names for its values.
		/// </summary>
		[Register ("GetPositionType", "()I", "GetGetPositionTypeHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		int GetPositionType ();

		[Register ("SetPositionType", "(I)V", "GetSetPositionType_IHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		void SetPositionType (int PosType);

		/// <summary>
		/// The horizontal accuracy is a separate value from the height accuracy below, and both are
		/// doubles.
		/// </summary>
		[Register ("GetPositionAccuracy", "()D", "GetGetPositionAccuracyHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		double GetPositionAccuracy ();

		[Register ("SetPositionAccuracy", "(D)V", "GetSetPositionAccuracy_DHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		void SetPositionAccuracy (double dAccuracy);

		[Register ("GetHeightAccuracy", "()D", "GetGetHeightAccuracyHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		double GetHeightAccuracy ();

		[Register ("SetHeightAccuracy", "(D)V", "GetSetHeightAccuracy_DHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		void SetHeightAccuracy (double dAccuracy);

		/// <summary>
		/// (DDD)V takes three doubles in X, Y, Z order.
		/// </summary>
		[Register ("SetCoordinates", "(DDD)V", "GetSetCoordinates_DDDHandler:Com.Alrinor.Zeno.IAlrinorPositionInvoker, SurveyEngines")]
		void SetCoordinates (double dX, double dY, double dZ);

	}
}
