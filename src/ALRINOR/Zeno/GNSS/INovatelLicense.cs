using ALRINOR.Zeno.Framework;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Used to add authorization codes to a receiver.
    /// </summary>
    internal interface INovatelLicense
    {
        /// <summary>
        /// Adds an authorization code.
        /// </summary>
        /// <param name="strAuthCode">The authorization code.</param>
        /// <param name="progressToken">Reports the progress.</param>
        void AddAuthCode(string strAuthCode, IProgressTransaction progressToken);
    }
}
