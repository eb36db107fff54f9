namespace ALRINOR.Zeno {
    /// <summary>
    /// Types of datum transformations.
    /// </summary>
    enum AlrinorTransformationTypes {
        /// <summary>
        /// Explicit values keep the numbering fixed if members are reordered.
        /// </summary>
        BursaWolf = 0,
        MolodenskyBadekas = 1,
    }
}
