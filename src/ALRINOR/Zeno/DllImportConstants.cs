namespace ALRINOR.Zeno
{
    /// <summary>
    /// Name of the native library; the DllImport attributes repeat the literal "Atl" instead of
    /// using this constant.
    /// </summary>
    public static class DllImportConstants 
    {
        /// <summary>
        /// Zeno atl dll file name.
        /// </summary>
        public const string dllFileName = "Atl";
    }
}
