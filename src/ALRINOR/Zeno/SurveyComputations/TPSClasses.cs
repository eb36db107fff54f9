/*
 * Two managed classes, each binding a fixed Guid to a creation function exported by the
 * SurveyComputations library and passing it to CreateInstance from a parameterless constructor.
 */
using System;

using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SurveyComputations
{
	[Guid("4A56B42C-64E0-4BB0-8627-406908144C0B")]
	public class TPSSetupClass : ITPSSetup
	{
		/// <summary>
		/// Resolved by method name in SurveyComputations, not SpatialReferences.
		/// </summary>
		[DllImport("SurveyComputations")]
		static extern int TPSSetupClass_CreateInstance(out IntPtr ipInterface);

		public TPSSetupClass()
		{
			CreateInstance<TPSSetupClass>(TPSSetupClass.TPSSetupClass_CreateInstance);
		}
	}

	[Guid("E5A08E0B-3462-4A9B-95FD-EC3528C18827")]
	public class TPSMeasurementClass : ITPSMeasurement
	{
		[DllImport("SurveyComputations")]
		static extern int TPSMeasurementClass_CreateInstance(out IntPtr ipInterface);

		public TPSMeasurementClass()
		{
			CreateInstance<TPSMeasurementClass>(TPSMeasurementClass.TPSMeasurementClass_CreateInstance);
		}
	}
}
