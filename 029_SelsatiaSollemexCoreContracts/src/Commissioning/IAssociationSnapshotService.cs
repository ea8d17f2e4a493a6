/*
 * Supplies the three snapshots that IAssociationModificationFactory.Create takes for its three-way
 * comparison.
 */
namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IAssociationSnapshotService
    {
        ISnapshot GdsSnapshot { get; }
        ISnapshot ObvobexSnapshot { get; }
        ISnapshot LastCommissioningSnapshot { get; }
    }


}
