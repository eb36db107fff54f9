using System;

namespace ALRINOR.Zeno.Framework
{
    /// <summary>
    /// Interface IUpdateInfo
    /// </summary>
    public interface IUpdateInfo
    {
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; set; }
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        string Message { get; set; }
        /// <summary>
        /// Gets or sets the released.
        /// </summary>
        /// <value>The released.</value>
        DateTime Released { get; set; }
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        string Version { get; set; }
    }
}
