/*
 * Adds no members; all state and behaviour come from SlotModelBase.
 */
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Core.SlotDefinitions
{
    using Universal;

    public class SlotModel : SlotModelBase, ISlotModel
    {
    }
}
