/*
 * Wraps a deferred merge step for one entity key, with its action type and merge and conflict
 * flags. Merge runs the stored delegate with the override flag and the device repository. The
 * constructor logs conflicts at info level and every creation at debug level.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal class MergeAction : IMergeAction
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MergeAction));
        /// <summary>
        /// Invoked on every Merge call without a null check, so a null delegate fails only when
        /// Merge runs.
        /// </summary>
        readonly Action<bool, IDeviceRepository> action;

        public MergeAction(IKey entityKey, ActionType actionType, Action<bool, IDeviceRepository> action, bool isMerge = false, bool isConflict = false)
        {
            Key = entityKey;
            ActionType = actionType;
            IsMerge = isMerge;
            IsConflict = isConflict;
            if (isConflict)
            {
                Log.Info($"HASHING: Conflict detected for {entityKey} and action {actionType}");
            }
            Log.Debug($"HASHING: Created Merge Action {entityKey} and action {actionType}");
            this.action = action;
        }
        public IKey Key { get; }
        public ActionType ActionType { get; }
        public bool IsConflict { get; }
        public bool IsMerge { get; }

        public void Merge(bool overrideDevice, IDeviceRepository deviceRepository)
        {
            action(overrideDevice, deviceRepository);
        }

        /// <summary>
        /// Gives the action type and key, for example "Add: key" when the action type is named Add.
        /// </summary>
        public override string ToString() => $"{ActionType}: {Key}";
    }
}
