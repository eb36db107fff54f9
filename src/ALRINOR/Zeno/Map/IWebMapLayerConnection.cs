/*
 * Wraps the connection settings of a native web map layer. URL, user and password each travel to
 * and from RenderEngine as BSTR strings through their own getter and setter. SetCredentials and
 * GetCredentials move user and password together in one native call each, and throw COMException
 * on negative results. Explicit conversions obtain this view from ILayer, ICompositeLayer or
 * IWebMapServiceLayer wrappers by QueryInterface, and none lead back.
 */
using System;
using System.Runtime.InteropServices;
using ALRINOR.Zeno.GeoDatabase;
using ALRINOR.Zeno.Geometry;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.Map
{
    /// <include file='..\Doc\DocEn.xml' path='Doc/Interfaces/Layers/IWebMapLayerConnection.cs/IWebMapLayerConnection[@Name="AttributeApi"]'/>
    /// <include file='..\Doc\DocEn.xml' path='Doc/Interfaces/Layers/IWebMapLayerConnection.cs/IWebMapLayerConnection[@Name="AttributeLicense"]'/>
    [Guid("32304FDD-B60B-411C-97A8-200A185000C4")]
	public class IWebMapLayerConnection : ALRINOR.Zeno.ComObject<IWebMapLayerConnection>
	{
		#region DLL-Import
        /// <summary>
        /// UnmanagedType.BStr makes the marshaler allocate a BSTR for each string argument and, for
        /// out parameters, convert the returned BSTR to a managed string and free it.
        /// </summary>
        [DllImport("RenderEngine")]
        private static extern Int32 IWebMapLayerConnection_put_Url(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strUrl);
		[DllImport("RenderEngine")]
		private static extern Int32 IWebMapLayerConnection_get_Url(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strUrl);

		[DllImport("RenderEngine")]
		private static extern Int32 IWebMapLayerConnection_put_User(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strUser);
		[DllImport("RenderEngine")]
		private static extern Int32 IWebMapLayerConnection_get_User(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strUser);

		[DllImport("RenderEngine")]
		private static extern Int32 IWebMapLayerConnection_put_Password(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strPassword);
		[DllImport("RenderEngine")]
		private static extern Int32 IWebMapLayerConnection_get_Password(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strPassword);

		[DllImport("RenderEngine")]
		private static extern Int32 IWebMapLayerConnection_SetCredentials(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]string strUser, [MarshalAs(UnmanagedType.BStr)]string strPassword);
		[DllImport("RenderEngine")]
		private static extern Int32 IWebMapLayerConnection_GetCredentials(IntPtr ipI, [MarshalAs(UnmanagedType.BStr)]out string strUser, [MarshalAs(UnmanagedType.BStr)]out string strPassword);

		#endregion DLL-Import

		#region Properties
		/// <include file='..\Doc\DocEn.xml' path='Doc/Interfaces/Layers/IWebMapLayerConnection.cs/IWebMapLayerConnection[@Name="PropertyUrl"]'/>
		public string Url
		{
			get { return GetProperty(IWebMapLayerConnection_get_Url); }
			// The setter hands the string to the marshaled put function, and a null string is
			// marshaled as a null BSTR.
			set { SetProperty(IWebMapLayerConnection_put_Url, value); }
		}

		public string User
		{
			get { return GetProperty(IWebMapLayerConnection_get_User); }
			set { SetProperty(IWebMapLayerConnection_put_User, value); }
		}

		public string Password
		{
			get { return GetProperty(IWebMapLayerConnection_get_Password); }
			set { SetProperty(IWebMapLayerConnection_put_Password, value); }
		}


		#endregion Properties

		#region Methods
		/// <summary>
		/// Sets user and password in a single native call, so both change together rather than
		/// through two separate property setters.
		/// </summary>
		public void SetCredentials(string strUser, string strPassword)
		{
			Int32 iResult = IWebMapLayerConnection_SetCredentials(m_ip, strUser, strPassword);
			if (iResult < 0) { throw new COMException("Failed to call method.", iResult); }
		}
		public void GetCredentials(out string strUser, out string strPassword)
		{
			// One native call fills both out strings, and a negative HRESULT throws before the
			// caller can use them.
			Int32 iResult = IWebMapLayerConnection_GetCredentials(m_ip, out strUser, out strPassword);
			if (iResult < 0) { throw new COMException("Failed to call method.", iResult); }
		}

		#endregion Methods

		#region Conversion Operators
		/// <summary>
		/// Each operator returns null for a null source and otherwise queries the same native
		/// object for this connection interface.
		/// </summary>
		public static explicit operator IWebMapLayerConnection(ILayer i)            { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IWebMapLayerConnection>() : null; }
		public static explicit operator IWebMapLayerConnection(ICompositeLayer i)   { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IWebMapLayerConnection>() : null; }
		public static explicit operator IWebMapLayerConnection(IWebMapServiceLayer i) { return (object)i != null ? ((ALRINOR.Zeno.ComObjectRoot)i).QueryInterface<IWebMapLayerConnection>() : null; }
		#endregion Conversion Operators
	}
}
