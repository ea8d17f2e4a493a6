/*
 * Wraps a component model as a connectable host whose observed channels are limited to channel
 * models that match one of the component's slot definitions. The filter is passed to the base
 * class as a lambda that captures componentModel.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services.PersistenceInformation;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;

namespace Selsatia.Sollemex.Modules.SyriTro.Services.PersistenceInformation
{
    public class DualTecInformationComponent : DualTecInformationConnectableHost,IDualTecInformationComponent
    {
        /// <summary>
        /// componentModel must be an ISlotHostModel; the cast happens each time the base invokes
        /// the filter, not at construction.
        /// </summary>
        public DualTecInformationComponent(Func<IChannelConnectorConnectable, IPackageDualTecMapping[], IDualTecInformationConnectable> createChannel, IComponentModelBase componentModel, IPackageDualTecMapping[] mappings, IObservableCollection<IChannelConnectorConnectable> connectables)
          : base(createChannel, mappings, connectables, channel => ObservableChannel(((ISlotHostModel)componentModel).SlotDefinitions,channel))
        {
            ComponentModel = componentModel;
        }

        public IComponentModelBase ComponentModel { get; }

        /// <summary>
        /// A connectable passes only if it is an IChannelModel and some slot channel has the
        /// channel's SlotId either as its own Id or as its CreateFunction's OverChannelId.
        /// </summary>
        private static bool ObservableChannel(ISlotDefinitionsModel slotDefinitions, IChannelConnectorConnectable connectable)
        {
            return connectable is IChannelModel channelModel
            && slotDefinitions.GetFirstMatchingSlotChannel(slotChannel => slotChannel.Id.Equals(channelModel.SlotId) ||
                                                                         slotChannel.CreateFunction?.OverChannelId?.Equals(channelModel.SlotId) == true) != null;

        }
    }
}
