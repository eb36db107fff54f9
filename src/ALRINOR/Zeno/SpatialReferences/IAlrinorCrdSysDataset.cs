/*
 * Managed wrapper that forwards each method to a SpatialReferences export and passes the wrapped
 * pointer m_ip first. A negative status becomes a COMException that carries the status. Returned
 * enumerator pointers are wrapped with GetInstance.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.SpatialReferences
{
	/// <summary>
	/// A coordinate system dataset file: its spatial references and the datum transformations
	/// of a datum.
	/// </summary>
	[Guid("21604672-2F92-4156-A7BD-49F80F94602B")]
	public class IAlrinorCrdSysDataset : ComObject<IAlrinorCrdSysDataset>
	{
		[DllImport("SpatialReferences", EntryPoint = "IAlrinorCrdSysDataset_Load")]
		private extern static int IAlrinorCrdSysDataset_Load(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)] string strFileName);
		public void Load(string FileName)
		{
			var hr = IAlrinorCrdSysDataset_Load(m_ip, FileName);
			// Only negative values count as failure, so positive success codes pass through.
			if (hr < 0) { throw new COMException("Failed to call method.", hr); }
		}

		[DllImport("SpatialReferences", EntryPoint = "IAlrinorCrdSysDataset_GetSpatialReferences")]
		private extern static int IAlrinorCrdSysDataset_GetSpatialReferences(IntPtr ipI, out IntPtr ipEnum);
		public IEnumSpatialReference GetSpatialReferences()
		{
			IntPtr ipEnum;
			// ipEnum is used only after the status check, so a failed call never reaches
			// GetInstance.
			var hr = IAlrinorCrdSysDataset_GetSpatialReferences(m_ip, out ipEnum);
			if (hr < 0) { throw new COMException("Failed to call method.", hr); }
			return GetInstance<IEnumSpatialReference>(ipEnum);
		}

		[DllImport("SpatialReferences", EntryPoint = "IAlrinorCrdSysDataset_GetDatumTransformations")]
		private extern static int IAlrinorCrdSysDataset_GetDatumTransformations(IntPtr ipI, IntPtr ipDatum, out IntPtr ipEnum);
		public IEnumDatumTransformation GetDatumTransformations(IDatum Datum)
		{
			IntPtr ipEnum;
			// A null Datum is sent as a null pointer rather than rejected here.
			var hr = IAlrinorCrdSysDataset_GetDatumTransformations(m_ip, Datum == null ? IntPtr.Zero : Datum.m_ip, out ipEnum);
			if (hr < 0) { throw new COMException("Failed to call method.", hr); }
			return GetInstance<IEnumDatumTransformation>(ipEnum);
		}
	}
}
