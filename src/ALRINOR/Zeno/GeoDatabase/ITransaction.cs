using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// The GUID identifies this interface to QueryInterface in the conversion operators, so it must
	/// not change.
	/// </summary>
	[Guid("AEF2525D-8BCB-46B0-93FC-2216A7FED1B9")]
	public class ITransaction : ComObject<ITransaction>
	{

		#region CoClasses

		#endregion
		#region API imports

		[DllImport(ALRINOR.Zeno.DataSources.DllImportConstants.dllFileName)]
		private static extern int ITransaction_Start(IntPtr ipI);
		/// <summary>
		/// <para>Starts the transaction and opens all related connections.</para>
		/// <para>If the object is already in a transaction, the call is ignored.</para>
		/// <para>If no transaction is started the <see cref = "ITransaction"/> interface will not work.</para>
		/// </summary>
		/// <exception cref="System.Exception"> Thrown when the method fails.</exception>
		public void Start()
		{
			// A negative result is treated as failure and a non-negative one as success, so
			// positive success codes such as S_FALSE pass silently.
			int hr = ITransaction_Start(m_ip);
			if (hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		[DllImport(ALRINOR.Zeno.DataSources.DllImportConstants.dllFileName)]
		private static extern int ITransaction_Abort(IntPtr ipI);
		/// <summary>
		/// <para>Aborts the running transaction.</para>
		/// </summary>
		/// <exception cref="System.Exception"> Thrown when the method fails.</exception>
		public void Abort()
		{
			// Negative results are raised as COMException with the native code kept as the
			// HRESULT.
			int hr = ITransaction_Abort(m_ip);
			if (hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		[DllImport(ALRINOR.Zeno.DataSources.DllImportConstants.dllFileName)]
		private static extern int ITransaction_Commit(IntPtr ipI);
		/// <summary>
		/// <para>Commits the running transaction.</para>
		/// </summary>
		/// <exception cref="System.Exception"> Thrown when the method fails.</exception>
		/// <remarks> <para>Notes for implementers: The error from <see cref ="Commit()"/> takes precedence. An error from <see cref ="Abort()"/> is only reported if there was no error from <see cref ="Commit()"/>.</para></remarks>
		public void Commit()
		{
			// Only the native result code is checked here; any ordering between commit and abort
			// errors is decided on the native side.
			int hr = ITransaction_Commit(m_ip);
			if (hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
		}

		[DllImport(ALRINOR.Zeno.DataSources.DllImportConstants.dllFileName)]
		private static extern int ITransaction_IsInTransaction(IntPtr ipI, out bool bIsInTransaction);
		/// <summary>
		/// <para>Indicates whether or not the object is in a transaction.</para>
		/// </summary>
		/// <returns>True if the object is in a transaction.</returns> 
		/// <exception cref="System.Exception"> Thrown when the method fails.</exception>
		public bool IsInTransaction()
		{
			// The out value is read only after the result check, so a failed call throws rather
			// than returning this default.
			bool bIsInTransaction = false;
			int hr = ITransaction_IsInTransaction(m_ip, out bIsInTransaction);
			if (hr < 0)
				throw new System.Runtime.InteropServices.COMException("Failed to call method.", hr);
			return bIsInTransaction;
		}

		#endregion

		#region Operators
		/// <summary>
		/// The cast asks the native object for another interface; a null source gives null rather
		/// than throwing.
		/// </summary>
		public static explicit operator ITransaction(IDataset i)
		{
			if (null != i)
				return ((ComObjectRoot)i).QueryInterface<ITransaction>();
			return null;
		}

		/// <summary>
		/// Converting back also goes through QueryInterface, so the returned wrapper is a separate
		/// interface on the same native object.
		/// </summary>
		public static explicit operator IDataset(ITransaction i)
		{
			if (null != i)
				return (i).QueryInterface<IDataset>();
			return null;
		}
		public static explicit operator ITransaction(IGeoDataset i)
		{
			if (null != i)
				return ((ComObjectRoot)i).QueryInterface<ITransaction>();
			return null;
		}

		public static explicit operator IGeoDataset(ITransaction i)
		{
			if (null != i)
				return (i).QueryInterface<IGeoDataset>();
			return null;
		}
		public static explicit operator ITransaction(IFeatureClass i)
		{
			if (null != i)
				return ((ComObjectRoot)i).QueryInterface<ITransaction>();
			return null;
		}

		public static explicit operator IFeatureClass(ITransaction i)
		{
			if (null != i)
				return (i).QueryInterface<IFeatureClass>();
			return null;
		}
		#endregion
	}
}
