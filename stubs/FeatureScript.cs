// Stand-in for the host framework's FeatureGenerics.Scripts.FeatureScript: a device script that
// queues actions and, on Execute, runs them against the communication manager.
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility.Types;

namespace FeatureGenerics.Scripts
{
    public abstract class FeatureScript
    {
        private readonly ICommunicationManager commManager;
        private readonly List<Action> actions = new List<Action>();

        protected FeatureScript(ICommunicationManager commManager, CancellationToken cancellationToken)
        {
            this.commManager = commManager;
        }

        /// <summary>
        /// One table per feature item, filled with the values the script reads.
        /// </summary>
        public Dictionary<string, DataTable> FeatureData { get; } = new Dictionary<string, DataTable>();

        public abstract List<ushort> UsedMemoryBanks();

        /// <summary>
        /// Runs the queued actions in the order they were queued and empties the queue.
        /// </summary>
        public void Execute()
        {
            Action[] queued = actions.ToArray();
            actions.Clear();
            foreach (Action action in queued)
            {
                action();
            }
        }

        protected void QueueAction(Action action, string itemName, ReadWriteStatus status, NetworkNode node)
        {
            actions.Add(action);
        }

        protected void ReadMemoryBank(ushort bank, byte address, byte length, Action<CommunicationMessage> callback, NetworkNode node)
        {
            callback(commManager.ReadMemoryBank(bank, address, length, node));
        }

        protected void WriteMemoryBank(ushort bank, byte address, byte[] data, NetworkNode node)
        {
            commManager.WriteMemoryBank(bank, address, data, node);
        }

        protected void WriteCommandEntry(ushort bank, byte command, byte[] data, NetworkNode node, bool flag)
        {
            commManager.WriteCommandEntry(bank, command, data, node, flag);
        }

        protected void UnlockMemoryBank(ushort bank, NetworkNode node)
        {
            commManager.UnlockMemoryBank(bank, node);
        }

        protected void LockMemoryBank(ushort bank, NetworkNode node)
        {
            commManager.LockMemoryBank(bank, node);
        }
    }
}
