/*
 * Applies a merge action list to entries read from a device.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IDualTecArtifactsMergeService
    {
        void Execute(IEntries fromDevice, IMergeActionList mergeActions);
    }
}
