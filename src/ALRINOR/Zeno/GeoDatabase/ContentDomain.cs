using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// Content domain flags
	/// </summary>
	[Flags]
	[Guid("B7765961-CB25-46D4-ADF7-5577A7396A8F")]
	public enum alrinorContentDomainType : int
	{
		/// <summary>
		/// Url is zero, so it cannot be tested as a flag: a value with no other bits set means Url,
		/// and combining Url with other flags adds nothing.
		/// </summary>
		alrinorContentTypeUrl = 0,
		/// <summary>
		/// The other types are single bits, so Image | Audio gives 5.
		/// </summary>
		alrinorContentTypeImage = 1,
		alrinorContentTypeVideo = 2,
		alrinorContentTypeAudio = 4,
		alrinorContentTypeDocument = 8,
		alrinorContentTypeRichText = 16,
		alrinorContentTypeAcceptAll = 32,
	}

	/// <summary>
	/// <para>The content domain is used to define a list of valid types for content fields.</para>
	/// </summary>
	[Guid("668432B1-2A12-4552-ACED-9B664E59EDE4")]
	public class ContentDomainClass : IContentDomain
	{

		#region CoClasses

		#endregion
		#region API imports

		/// <summary>
		/// P/Invoke binds this name in the DataSources library when the call is first made.
		/// </summary>
		[DllImport(DataSources.DllImportConstants.dllFileName)]
		private static extern int ContentDomainClass_CreateInstance(out IntPtr ipInterface);

		/// <summary>
		/// <para>The content domain is used to define a list of valid types for content fields.</para>
		/// </summary>
		public ContentDomainClass() : base()
		{
			// The native content domain is created here, before any member can be used.
			CreateInstance<ContentDomainClass>(new dlgCoCreateInstance(ContentDomainClass_CreateInstance));
		}
		#endregion
	}
}
