/*
 * Finds the id of the consumer connected to a slot of a component. It opens its own repository,
 * resolves the component as a slot host, asks the slot connection service for the slot's selected
 * operation, and then asks for the consumers connected to that operation.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Extensions;
using ISlotConnectableChannel = Selsatia.Sollemex.Core.Contracts.Channel.ISlotConnectableChannel;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    internal class SlotConnectionServiceAdapter : ISlotConnectionServiceAdapter
    {
        private readonly ISlotConnectionService slotConnectionService;
        private readonly IRepositoryFactory repositoryFactory;
        public SlotConnectionServiceAdapter(ISlotConnectionService slotConnectionService,
                                            IRepositoryFactory repositoryFactory)
        {
            this.slotConnectionService = slotConnectionService;
            this.repositoryFactory = repositoryFactory;
        }

        public IIdObject Get(IIdObject component, ISlotModelBase slot)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                var host = repository.GetById<ISlotHostModel>(component);
                var operationId = slotConnectionService.GetSelectedOperationId(host, slot);
                // The predicate returned through the out parameter is discarded; only the
                // consumers are used.
                var connectedConsumers = slotConnectionService.GetConnectedConsumer(host, operationId, out Predicate<ISlotConnectableChannel> _, repository);
                // Projects the consumers to their Id through SelectFirstOrDefault; a null consumer
                // collection gives null through the ?. operator.
                var id = connectedConsumers?.SelectFirstOrDefault(connectedConsumer => connectedConsumer.Id);
                return id;
            }
        }
    }
}
