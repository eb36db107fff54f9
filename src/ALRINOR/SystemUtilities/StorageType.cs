namespace ALRINOR.SystemUtilities
{
    /// <summary>
    /// The memories a project or a settings file can be stored in
    /// </summary>
    public enum StorageType
    {
        Internal,
        ExternSD,
        Temporary
    }

    /// <summary>
    /// The removable storages a file can be exported to or imported from
    /// </summary>
    public enum ExternalStorageKind
    {
        SdCard,
        Usb
    }
}
