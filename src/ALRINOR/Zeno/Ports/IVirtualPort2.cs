/*
 * Extends the virtual port with a write timeout, single-byte writes, discarding of the output
 * buffer, and bulk reads into a caller's buffer.
 */
namespace ALRINOR.Zeno.Ports
{
    public interface IVirtualPort2 : IVirtualPort
    {
        int WriteTimeout { get; set; }

        void WriteByte(byte by);

        void DiscardOutBuffer();

        int ReadBytes(byte[] byBuffer,
                      int nOffset,
                      int nCount);
    }
}
