namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Universal.Collections;

    /// <summary>
    /// Represents a service for connecting consumers with DualTec actuator and sensor channel connectors.
    /// </summary>
    public interface IDualTecConnectionService
    {
        bool CanConnect(ISlotConnectableChannel consumer, IChannelConnectorConnectable connectable, IRepository repository);
        void Connect(ISlotConnectableChannel consumer, IChannelConnectorConnectable connectable, IRepository repository);
        void Disconnect(ISlotConnectableChannel consumer, IChannelConnectorConnectable connectable, IRepository repository);
        IObservableCollection<ISlotConnectableChannel> GetConnectedConsumers(IChannelConnectorConnectable connectable, IRepository repository, out Predicate<ISlotConnectableChannel> ignore);
        IObservableCollection<ISlotConnectableChannel> GetConnectableConsumers( IChannelConnectorConnectable connectable, string operationId, IRepository repository, out Predicate<ISlotConnectableChannel> ignore);
    }
}
