/*
 * Lists int-backed field data types numbered 0 to 12, with Unknown set apart at 99.
 */
using System;
using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GeoDatabase
{
	/// <summary>
	/// Defines a data field type
	/// </summary>
	[Guid("2C6D4A98-E757-43EE-8FFF-C39D2C60F250")]
	public enum alrinorFieldType : int
	{
		/// <summary>
		/// Short is 0, so an unset value of this enum reads as Short.
		/// </summary>
		alrinorFieldTypeShort = 0,
		alrinorFieldTypeInteger = 1,
		alrinorFieldTypeLong = 2,
		alrinorFieldTypeFloat = 3,
		alrinorFieldTypeDouble = 4,
		alrinorFieldTypeString = 5,
		alrinorFieldTypeDate = 6,
		alrinorFieldTypeBlob = 7,
		alrinorFieldTypeObject = 8,
		alrinorFieldTypeBool = 9,
		alrinorFieldTypeHyperLink = 10,
		alrinorFieldTypeFixed = 11,
		alrinorFieldTypeMedia = 12,
		/// <summary>
		/// Values from 13 to 98 have no name.
		/// </summary>
		alrinorFieldTypeUnknown = 99,
	}
}
