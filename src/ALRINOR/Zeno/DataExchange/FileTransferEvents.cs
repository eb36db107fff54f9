/*
 * Declares the delegate type that every transfer event in these classes uses.
 */
namespace ALRINOR.Zeno.DataExchange
{
    public abstract class FileTransferEvents
    {
        protected FileTransferEvents() { }

        public delegate void EventHandler(FileTransferEventArgs eventargs);
    }
}
