// Stand-in for the host framework's communication layer (CommLayer, CommLayerInterface): the
// message a device answers with and the calls a script makes on a device's memory banks.
using NetworkLayout;

namespace CommLayerInterface
{
    public enum ReadWriteStatus
    {
        Read,
        Write,
        Event
    }
}

namespace CommLayer
{
    /// <summary>
    /// A device's answer: the memory bank (DC), the address and the bytes read there.
    /// </summary>
    public class CommunicationMessage
    {
        public ushort DC { get; set; }
        public byte Addr { get; set; }
        public byte[] Data { get; set; }
    }

    public interface ICommunicationManager
    {
        CommunicationMessage ReadMemoryBank(ushort bank, byte address, byte length, NetworkNode node);
        void WriteMemoryBank(ushort bank, byte address, byte[] data, NetworkNode node);
        void WriteCommandEntry(ushort bank, byte command, byte[] data, NetworkNode node, bool flag);
        void UnlockMemoryBank(ushort bank, NetworkNode node);
        void LockMemoryBank(ushort bank, NetworkNode node);
    }
}
