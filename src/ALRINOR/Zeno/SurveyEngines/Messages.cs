/*
 * Messenger payloads: one carries a chosen coordinate system to the dialog that closes on it, and
 * the other signals a finished .dat import so that lists refresh.
 */
using MvvmCross.Plugins.Messenger;
using ALRINOR.Zeno.SpatialReferences;

namespace ALRINOR.Zeno.SurveyEngines
{
    public class SpatialReferenceSelectedMessage : MvxMessage
    {
        public SpatialReferenceSelectedMessage(object sender)
            : base(sender)
        {
        }
        public ISpatialReference SpatialReference { get; set; }
    }

    public class TRFSETDatImportedMessage : MvxMessage
    {
        public TRFSETDatImportedMessage(object sender)
            : base(sender) { }
    }
}
