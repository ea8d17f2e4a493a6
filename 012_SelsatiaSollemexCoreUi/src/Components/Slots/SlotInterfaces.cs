/*
 * Contracts for the slot table and slot parameter configuration. List items pair a display name
 * and group index with a parameter host model and its parameter view models. A context holds the
 * slot host and the pre-selected slot, and a factory builds table, operation and list items from a
 * slot host and slot.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots
{
    public interface ISlotListItemViewModel : ISlotItemViewModel
    {
        string DisplayName { get; }

        int GroupIndex { get; }

        IParameterHostBaseModel Model { get; }

        IEnumerable<IParameterViewModel> ParameterViewModels { get; }
    }

    /// <summary>
    /// A list entry standing for a general channel of the slot host, listed among the slots.
    /// </summary>
    public interface IChannelListItemViewModel : ISlotListItemViewModel
    {
    }

    public interface ISlotParameterConfigurationContext
    {
        ISlotHostModel SlotHostModel { get; }

        ISlotModelBase PreSelection { get; }

        /// <summary>
        /// Replaces host and pre-selection in one call, since both properties are read-only here.
        /// </summary>
        void UpdateContext(ISlotHostModel slotHostModel, ISlotModelBase preSelection);
    }

    public interface ISlotParameterConfigurationViewModel
    {
        string HostName { get; }

        IEnumerable<ISlotListItemViewModel> Items { get; }

        ISlotListItemViewModel SelectedItem { get; set; }
    }

    public interface ISlotTableViewModelFactory
    {
        ISlotTableItemViewModel CreateSlotTableItem(ISlotHostModel slotHostModel, ISlotModelBase slotModel);

        ISlotTableOperationItemViewModel CreateSlotTableOperation(ISlotChannelModel slotChannelModel, ISlotHostModel slotHostModel, ISlotModelBase slotModel);

        ISlotListItemViewModel CreateSlotListItem(ISlotHostModel slotHostModel, ISlotModelBase slotModel);

        /// <summary>
        /// Channel list items take a channel model instead of a slot model.
        /// </summary>
        IChannelListItemViewModel CreateChannelListItem(ISlotHostModel slotHostModel, IChannelModel channelModel);
    }
}
