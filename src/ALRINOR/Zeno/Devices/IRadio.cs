using System;

namespace ALRINOR.Zeno.Devices
{
    /// <summary>
    /// Provides characteristics and functions of a radio.
    /// </summary>
    internal interface IRadio
    {
        /// <summary>
        /// Returns the ID of the radio.
        /// </summary>
        Guid ID
        {
            // The ID tells radios apart, so two radios should never share one.
            get;
        }

        /// <summary>
        /// Gets/Sets whether the radio may be deleted.
        /// </summary>
        bool CanDelete
        {
            // Being read only and being deletable are separate flags, so both must be checked
            // before a radio is changed or removed.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets whether the radio is read only.
        /// </summary>
        bool IsReadOnly
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the radio channel.
        /// </summary>
        int RadioChannel
        {
            // The channel and the frequency are set independently, and nothing here keeps them
            // consistent with each other.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the frequency.
        /// </summary>
        double Frequency
        {
            get;
            set;
        }

        /// <summary>
        /// Scans the radio.
        /// </summary>
        void Scan();
    }
}
