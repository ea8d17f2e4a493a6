/*
 * Copies a channel reference during copy-paste. The duplicator clones the source under a new id
 * built from the target and the ChannelRefs qualified name, and the clone is created in the
 * repository. The channel-ref service is then called with false on the copy. No children or
 * associations are copied here.
 */
namespace Selsatia.Sollemex.Core.Buildings.CopyPaste {
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Operations;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
    using Selsatia.Sollemex.Universal.Types;

    public class ChannelRefDuplicateOperation : IParentChildDuplicateOperation {
        readonly IModelDuplicator duplicator;
        readonly IChannelRefService channelRefService;

        public ChannelRefDuplicateOperation(IModelDuplicator duplicator, IChannelRefService channelRefService)
        {
            this.duplicator = duplicator;
            this.channelRefService = channelRefService;
        }

        public void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            var channelRef = duplicator.Execute<IChannelRefModel>(copyMe, IdObject.CreateNewId(copyTarget, QualifiedName.ChannelRefs));
            repository.Create(channelRef);
            // This runs after Create, so the service receives a reference that is already in the
            // repository. The false flag is passed unchanged for every copied reference.
            channelRefService.DeActivateChannelRef(false, channelRef, repository);
        }

        public IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor)
        {
            throw new NotImplementedException("ChannelRefDuplicateOperation is not yet ready to copy ChannelRefs with smart indices!");
        }
    }
}
