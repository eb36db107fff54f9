/*
 * Wraps a native object that computes an auto-field value for a given feature object and hands it
 * back as a managed object.
 */
using System.Runtime.InteropServices;
using ALRINOR.Zeno.Framework;
using System;
using Microsoft.Win32;
using System.Windows;

namespace ALRINOR.Zeno.GeoDatabase
{
    #region IAutoValueBuilder

    [Guid("401A7CC7-2891-4F4F-8E66-8F98442D6AE0")]
	public class IAutoValueBuilder: ComObject<IAutoValueBuilder>
	{
		#region Class IAutoValueBuilder DLL Import

		[DllImport("DataSources", PreserveSig = true)]
		private static extern Int32 IAutoValueBuilder_GetValue (IntPtr ipI, IntPtr ipObj, IntPtr Value);

		#endregion

		#region Member methods

		/// <summary>
		/// Allocates a ComVariant as the native out slot and passes IntPtr.Zero for a null feature.
		/// A negative HRESULT throws COMException. On success, ToObject is evaluated for the return
		/// before the finally block releases the variant.
		/// </summary>
		public object GetValue(IFeatureObject ftObj) {
			ComVariant vtValue = new ComVariant();
			try {
				var iReturnValue = IAutoValueBuilder_GetValue(m_ip, (ftObj == null ? System.IntPtr.Zero : ftObj.m_ip), vtValue.ToIntPtr());
				if (iReturnValue < 0)
					throw new COMException ("Failed to call method.", iReturnValue);
				return vtValue.ToObject();
			} finally {
				vtValue.Release();
			}
		}


		#endregion

	}
    #endregion
}
