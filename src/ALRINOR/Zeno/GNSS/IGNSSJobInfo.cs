namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Provides information about a GNSS job.
    /// </summary>
    internal interface IGNSSJobInfo
    {
        /// <summary>
        /// Gets/Sets the name of the job.
        /// </summary>
        string Name
        {
            // Name, description and creator describe the job, and no rule about their format is
            // enforced here.
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the description of the job.
        /// </summary>
        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the creator of the job.
        /// </summary>
        string Creator
        {
            get;
            set;
        }
    }
}
