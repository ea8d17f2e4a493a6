/*
 * Copies a channel during copy-paste. The model duplicator clones the source under a new id built
 * from the target and the Channels qualified name, and the clone is created in the repository. The
 * parent-child handler then copies the source's device data point and KNX data point children
 * beneath the new channel.
 */
namespace Selsatia.Sollemex.Core.Buildings.CopyPaste {
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Operations;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
    using Selsatia.Sollemex.Universal.Types;

    public class ChannelDuplicateOperation : IParentChildDuplicateOperation {
        readonly IModelDuplicator duplicator;
        readonly IParentChildHandler parentChildHandler;

        public ChannelDuplicateOperation(IModelDuplicator duplicator, IParentChildHandler parentChildHandler)
        {
            this.duplicator = duplicator;
            this.parentChildHandler = parentChildHandler;
        }

        public void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            var channel = duplicator.Execute<IChannelModel>(copyMe, IdObject.CreateNewId(copyTarget, QualifiedName.Channels));
            // The channel is created before its children are handled, so the new parent is already
            // in the repository when the handler copies data points for it.
            repository.Create(channel);
            // Only the two listed child kinds are copied; any other children of the source channel
            // are not passed to the handler.
            parentChildHandler.Execute(copyMe, channel, repository, new[] { QualifiedName.DeviceDataPoints, QualifiedName.KnxDataPoints });
        }

        public IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor)
        {
            throw new NotImplementedException("ChannelDuplicateOperation is not yet ready to copy channels with smart indices!");
        }
    }
}
