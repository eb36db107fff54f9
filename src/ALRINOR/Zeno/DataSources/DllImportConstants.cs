/*
 * Holds the native library name used by every DllImport in these wrappers.
 */
namespace ALRINOR.Zeno.DataSources
{
	public static class DllImportConstants
	{
		public const string dllFileName = "DataSources";
	}
}
