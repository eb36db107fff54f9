using System.Runtime.InteropServices;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Provides characteristics of a GNSS antenna.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    [Guid("05838A06-F26E-4088-9D60-C39E06D63536")]
    public interface IGNSSAntenna
    {
        /// <summary>
        /// Gets/Sets the name of the antenna.
        /// </summary>
        string Name
        {
            // Name is the display name; IGSName below is the name in the IGS standard and may be
            // different.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the IGS name of the antenna.
        /// </summary>
        string IGSName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the description of the antenna.
        /// </summary>
        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the antenna code.
        /// </summary>
        GNSSAntennaCode Code
        {
            // Several hardware versions can share one code, for example Helix, so the code alone
            // does not identify the hardware.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the antenna type.
        /// </summary>
        GNSSAntennaType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the horizontal offset.
        /// </summary>
        double OffsetHz
        {
            // The horizontal and vertical offsets apply to the antenna as a whole, while the
            // offsets set per frequency type go through SetOffsets.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the vertical offset.
        /// </summary>
        double OffsetV
        {
            get;
            set;
        }

        /// <summary>
        /// Sets the offsets for an antenna type.
        /// </summary>
        /// <param name="Type">The antenna type.</param>
        /// <param name="Offsets">The offsets.</param>
        void SetOffsets(GNSSAntennaType Type, IGNSSAntennaOffsets Offsets);

        /// <summary>
        /// Gets the offsets for an antenna type.
        /// </summary>
        /// <param name="Type">The antenna type.</param>
        /// <param name="Offsets">Retrieves the offsets.</param>
        void GetOffsets(GNSSAntennaType Type, out IGNSSAntennaOffsets Offsets);
    }

    /// <summary>
    /// Provides the phase center variations of a GNSS antenna.
    /// </summary>
    internal interface IGNSSAntenna2
    {
        /// <summary>
        /// Gets/Sets the phase center variations.
        /// </summary>
        IGNSSPhaseCenterVariations PhaseCenterVariations
        {
            // This returns IGNSSPhaseCenterVariations; check its Type before casting to a concrete
            // kind of correction.
            get;
            set;
        }
    }

    /// <summary>
    /// Provides the offsets of a GNSS antenna.
    /// </summary>
    [ComVisible(true)]
    [Guid("1CB3BC2A-F67A-4C94-9461-9700597B80C2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IGNSSAntennaOffsets
    {
        /// <summary>
        /// Gets/Sets the east offset.
        /// </summary>
        double OffsetE
        {
            // These offsets are kept separately for each frequency type of the antenna, through
            // SetOffsets and GetOffsets.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the north offset.
        /// </summary>
        double OffsetN
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the height offset.
        /// </summary>
        double OffsetH
        {
            get;
            set;
        }

        /// <summary>
        /// Sets all offsets.
        /// </summary>
        void SetOffsets(double dOfsE, double dOfsN, double dOfsH);

        /// <summary>
        /// Gets all offsets.
        /// </summary>
        void GetOffsets(out double dOfsE, out double dOfsN, out double dOfsH);
    }
}
