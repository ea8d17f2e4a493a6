/*
 * A variant of the delete operation whose Execute passes true as the last RemoveReference
 * argument. CanExecute and the condition deciding which references qualify are inherited
 * unchanged.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using System;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Operations
{
    public class AdditionalDisconnectConnectionOperation : AdditionalDeleteConnectionOperation, IAdditionalDisconnectConnectionOperation
    {
        public AdditionalDisconnectConnectionOperation(IComponentService componentService, IChannelRefService channelRefService) : base(componentService, channelRefService)
        {
        }

        public override void Execute(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repository, Predicate<object> optionalValidation = null)
        {
            this.VerifyOrPerform(
                sourceModel,
                destinationModel,
                repository,
                (chRef, channel, repo) => this.ChannelRefService.RemoveReference(chRef, repo, true),
                true,
                optionalValidation);

        }

    }
}
