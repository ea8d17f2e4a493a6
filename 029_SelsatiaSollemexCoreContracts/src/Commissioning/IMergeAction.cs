/*
 * One keyed merge step with conflict and merge flags; Merge applies it to a device repository
 * using an overrideDevice flag.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IMergeAction
    {
        IKey Key { get; }
        bool IsConflict { get; }
        bool IsMerge { get; }
        ActionType ActionType { get; }
        void Merge(bool overrideDevice, IDeviceRepository deviceRepository);
    }
}
