/*
 * Checks and creates the extra channel reference that the base class finds for a connection.
 * CanExecute runs the base search with an action that only records success, and Execute runs the
 * same search with an action that creates the reference. Both pass inUse as false, so references
 * are found by type URN, not by a concrete effected channel.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Operations
{
    public class AdditionalCreateConnectionOperation : AdditionalConnectionOperationBase, IAdditionalCreateConnectionOperation
    {
        public AdditionalCreateConnectionOperation(IComponentService componentService, IChannelRefService channelRefService) : base(componentService, channelRefService)
        {}

        /// <summary>
        /// True if the action ran at least once; on the routed path it may run for several
        /// components.
        /// </summary>
        public bool CanExecute(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repository, Predicate<object> optionalValidation = null)
        {
            var result = false;
            VerifyOrPerform(sourceModel, destinationModel, repository, (chRef, channel, repo) =>
            {
                // reached only when the condition for the connection has passed
                result = true;
            }, false, optionalValidation);

            return result;
        }

        public void Execute(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repository, Predicate<object> optionalValidation = null)
        {
            // Creates one reference for each match that passes the condition, which on the routed
            // path can mean several components.
            VerifyOrPerform(sourceModel, destinationModel, repository, (chRef, channel, repo) =>
            {
                ChannelRefService.CreateReference(chRef, channel, repo);
            }, false, optionalValidation);
        }

        /// <summary>
        /// Without a predicate, the connection is allowed only when the component owning the
        /// reference does not yet reference the effected channel. A given predicate receives a
        /// Tuple of that owner and channel and replaces the check entirely.
        /// </summary>
        protected override bool EvaluateVerifyOrPerformCondition(IComponentModelBase causingComponent, IChannelModel causingChannel, IChannelRefModel effectedReference, IChannelModel effectedChannel, IRepository repository, Predicate<object> optionalValidation = null)
        {
            var owner = repository.GetParent<IComponentModelBase>(effectedReference);
            if (optionalValidation == null)
                return !ChannelRefService.IsReferenced(owner, effectedChannel);

            return optionalValidation(new Tuple<IComponentModelBase, IChannelModel>(owner, effectedChannel));
        }
    }
}
