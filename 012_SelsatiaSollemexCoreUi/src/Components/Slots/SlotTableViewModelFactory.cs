/*
 * Forwards each create call to one of four injected delegates, so whoever supplies those delegates
 * decides which concrete view models are built and how. The factory holds no other state and adds
 * no checks. Arguments pass through unchanged and in the same order. Each call returns whatever
 * its delegate returns.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using System;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots
{
    public class SlotTableViewModelFactory : ISlotTableViewModelFactory
    {
        private readonly Func<ISlotHostModel, ISlotModelBase, ISlotTableItemViewModel> slotTableItemViewModelCreator;
        /// <summary>
        /// The channel, host and slot order lines up with the first three parameters of
        /// SlotTableOperationItemViewModel's constructor. A container can therefore bind this
        /// delegate to that constructor and supply the localization service and repository factory
        /// itself.
        /// </summary>
        private readonly Func<ISlotChannelModel, ISlotHostModel, ISlotModelBase, ISlotTableOperationItemViewModel> slotTableOperationItemViewModelCreator;
        private readonly Func<ISlotHostModel, ISlotModelBase, ISlotListItemViewModel> slotListItemViewModelCreator;
        private readonly Func<ISlotHostModel, IChannelModel, IChannelListItemViewModel> channelListItemViewModelCreator;

        #region CTOR

        public SlotTableViewModelFactory(
            Func<ISlotHostModel, ISlotModelBase, ISlotTableItemViewModel> slotTableItemViewModelCreator,
            Func<ISlotChannelModel, ISlotHostModel, ISlotModelBase, ISlotTableOperationItemViewModel> slotTableOperationItemViewModelCreator,
            Func<ISlotHostModel, ISlotModelBase, ISlotListItemViewModel> slotListItemViewModelCreator,
            Func<ISlotHostModel, IChannelModel, IChannelListItemViewModel> channelListItemViewModelCreator)
        {
            this.slotTableItemViewModelCreator = slotTableItemViewModelCreator;
            this.slotTableOperationItemViewModelCreator = slotTableOperationItemViewModelCreator;
            this.slotListItemViewModelCreator = slotListItemViewModelCreator;
            this.channelListItemViewModelCreator = channelListItemViewModelCreator;
        }

        #endregion //CTOR

        #region ISlotTableViewModelFactory

        public ISlotTableItemViewModel CreateSlotTableItem(ISlotHostModel slotHostModel, ISlotModelBase slotModel)
        {
            return slotTableItemViewModelCreator(slotHostModel, slotModel);
        }

        public ISlotTableOperationItemViewModel CreateSlotTableOperation(ISlotChannelModel slotChannelModel, ISlotHostModel slotHostModel, ISlotModelBase slotModel)
        {
            return slotTableOperationItemViewModelCreator(slotChannelModel, slotHostModel, slotModel);
        }

        public ISlotListItemViewModel CreateSlotListItem(ISlotHostModel slotHostModel, ISlotModelBase slotModel)
        {
            return slotListItemViewModelCreator(slotHostModel, slotModel);
        }

        /// <summary>
        /// Unlike the slot creators, this one takes a plain channel model in place of a slot, with
        /// the host still first.
        /// </summary>
        public IChannelListItemViewModel CreateChannelListItem(ISlotHostModel slotHostModel, IChannelModel channelModel)
        {
            return channelListItemViewModelCreator(slotHostModel, channelModel);
        }

        #endregion //ISlotTableViewModelFactory
    }
}
