/*
 * Mutable holder for the host and the preselected slot. UpdateContext must run before the
 * configuration view model is constructed, because that constructor reads both values at once.
 */
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots;

public class SlotParameterConfigurationContext : ISlotParameterConfigurationContext
{
    public ISlotHostModel SlotHostModel { get; private set; }
    public ISlotModelBase PreSelection { get; private set; }

    public void UpdateContext(ISlotHostModel slotHostModel, ISlotModelBase preSelection)
    {
        SlotHostModel = slotHostModel;
        PreSelection = preSelection;
    }
}
