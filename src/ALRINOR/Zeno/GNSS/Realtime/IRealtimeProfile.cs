/*
 * A stored realtime setup identified by a Guid, with name, file, description, type and device. It
 * can be loaded, saved, activated and deactivated, and it carries auto, active and locked flags.
 */
using System;

namespace ALRINOR.Zeno.GNSS.Realtime
{
    internal interface IRealtimeProfile
    {
        Guid ID { get; }
        bool Auto { get; set; }
        bool Active { get; set; }
        bool Locked { get; set; }
        string Name { get; set; }
        string FileName { get; set; }
        string Description { get; set; }
        RealtimeProfileType Type { get; }
        IRealtimeDevice Device { get; set; }

        void Load();

        void Save();

        void Activate();

        void Deactivate();
    }
}
