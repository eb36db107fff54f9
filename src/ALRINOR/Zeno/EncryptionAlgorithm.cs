namespace ALRINOR.Zeno {
    /// <summary>
    /// Encryption used by the hosted network.
    /// </summary>
    public enum EncryptionAlgorithm {
        /// <summary>
        /// Open is the only value, so SetEncryption can only select an unencrypted network.
        /// </summary>
        Open = 0,
    }
}
