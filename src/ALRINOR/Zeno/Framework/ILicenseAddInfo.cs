namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface ILicenseAddInfo
    /// </summary>
    public interface ILicenseAddInfo
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ILicenseAddInfo"/> is error.
        /// </summary>
        /// <value><c>true</c> if error; otherwise, <c>false</c>.</value>
        bool Error { get; set; }
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        string Message { get; set; }
        /// <summary>
        /// The licence details that come with this add result, next to its error flag and message.
        /// </summary>
        Zeno.ILicenseInfo Info { get; set; }
    }
}
