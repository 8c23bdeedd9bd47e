// Stand-in for the device: a plain in-memory device of 256-byte memory banks. Reads answer from
// that memory and writes store into it; command entries are only recorded, since the device's own
// logic is not rebuilt. Every call is appended to Log as one readable line.
using System;
using System.Collections.Generic;
using NetworkLayout;

namespace CommLayer
{
    public class CommunicationManager : ICommunicationManager
    {
        private readonly Dictionary<ushort, byte[]> banks = new Dictionary<ushort, byte[]>();

        public List<string> Log { get; } = new List<string>();

        /// <summary>
        /// The memory of one bank, all zeros until something is written.
        /// </summary>
        public byte[] Bank(ushort bank)
        {
            byte[] memory;
            if (!banks.TryGetValue(bank, out memory))
            {
                memory = new byte[256];
                banks.Add(bank, memory);
            }
            return memory;
        }

        public CommunicationMessage ReadMemoryBank(ushort bank, byte address, byte length, NetworkNode node)
        {
            Log.Add($"read {bank}:{address}");
            byte[] data = new byte[length];
            Array.Copy(Bank(bank), address, data, 0, length);
            return new CommunicationMessage { DC = bank, Addr = address, Data = data };
        }

        public void WriteMemoryBank(ushort bank, byte address, byte[] data, NetworkNode node)
        {
            Log.Add($"write {bank}:{address} = {string.Join(",", data)}");
            data.CopyTo(Bank(bank), address);
        }

        public void WriteCommandEntry(ushort bank, byte command, byte[] data, NetworkNode node, bool flag)
        {
            Log.Add($"command {bank}:{command} = {string.Join(",", data)}");
        }

        public void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            Log.Add($"unlock {bank}");
        }

        public void LockMemoryBank(ushort bank, NetworkNode node)
        {
            Log.Add($"lock {bank}");
        }
    }
}
