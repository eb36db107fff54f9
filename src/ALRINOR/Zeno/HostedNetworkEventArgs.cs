/*
 * Base argument type for hosted-network events; it holds no data, and subclasses add their own
 * fields.
 */
namespace ALRINOR.Zeno
{
    public class HostedNetworkEventArgs
    {
        public HostedNetworkEventArgs()
        {
        }
    }
}
