/*
 * Removes channel references from a component's channels, or reports whether any would be removed.
 * Execute and CanExecute both hand a callback to the inherited VerifyOrPerform: the callback in
 * Execute removes the reference, and the one in CanExecute only sets a flag. The overridden
 * condition hook counts the channels of the causing channel's type on the hosting component and
 * its sub components, counting only references that are hosted by the causing component or its sub
 * components. By default it allows removal only when that count is one. For camera gateway hosts,
 * the count starts from the causing channel's host instead.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Operations
{
    public class AdditionalDeleteConnectionOperation : AdditionalConnectionOperationBase, IAdditionalDeleteConnectionOperation
    {
        /// <summary>
        /// Compared by Contains against the host's TypeUrn; a null host gives a null URN, which
        /// matches no entry.
        /// </summary>
        private static readonly string[] RoutingComponents = { "de.selsatia.schema.components.DCS.CameraGateway.REG" };

        public AdditionalDeleteConnectionOperation(IComponentService componentService, IChannelRefService channelRefService)
            : base(componentService, channelRefService)
        {
        }

        public virtual void Execute(
            IServiceObject sourceModel,
            IServiceObject destinationModel,
            IRepository repository,
            Predicate<object> optionalValidation = null)
        {
            // The only difference from the disconnect subclass is the last RemoveReference
            // argument, which is false here.
            this.VerifyOrPerform(
                sourceModel,
                destinationModel,
                repository,
                (chRef, channel, repo) => this.ChannelRefService.RemoveReference(chRef, repo, false),
                true,
                optionalValidation);
        }

        public bool CanExecute(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repository, Predicate<object> optionalValidation = null)
        {
            // The lambda captures this local and only records that it was invoked, so CanExecute
            // returns true only if VerifyOrPerform called the callback at least once, and nothing
            // is removed.
            bool returnValue = false;
            this.VerifyOrPerform(
                sourceModel,
                destinationModel,
                repository,
                (chRef, channel, repo) => returnValue = true,
                true,
                optionalValidation);
            return returnValue;
        }

        protected override bool EvaluateVerifyOrPerformCondition(
            IComponentModelBase causingComponent,
            IChannelModel causingChannel,
            IChannelRefModel effectedReference,
            IChannelModel effectedChannel,
            IRepository repository,
            Predicate<object> optionalValidation = null)
        {
            string causingTypeUrn = causingChannel.TypeUrn;

            var hostingComponent = this.ComponentService.GetHostingComponent(effectedChannel);
            // A hosting component that is not itself an IComponentModel is replaced by its
            // IComponentModel parent from the repository, so counting starts at a full component.
            var hostModel = hostingComponent as IComponentModel ?? repository.GetParent<IComponentModel>(hostingComponent);

            // Get hosting component in case of routing components. Those should be counted as if connected to its first producer
            if (RoutingComponents.Contains(hostModel?.TypeUrn))
            {
                hostingComponent = this.ComponentService.GetHostingComponent(causingChannel);
                hostModel = hostingComponent as IComponentModel ?? repository.GetParent<IComponentModel>(hostingComponent);
            }

            // For example, if the host has two channels of the causing type and each has one
            // reference hosted by the causing component, the sum is 2 and the default check
            // returns false, so the reference is kept; with only one such reference the sum is 1
            // and it returns true.
            int sumOfConnections = this.CountComponentsConnections(causingTypeUrn, hostModel, causingComponent, repository);

            // default to purge ref if last connection in dedicated component
            return optionalValidation == null
                       ? sumOfConnections == 1
                       : optionalValidation(new Tuple<IChannelRefModel, int>(effectedReference, sumOfConnections));
        }

        /// <summary>
        /// Counts recursively over effectedComponent and, when it is an IComponentModel, over each
        /// of its sub components, looking only at channels whose TypeUrn equals the target URN.
        /// </summary>
        private int CountComponentsConnections(
            string targetChannelTypeUrn,
            IComponentModelBase effectedComponent,
            IComponentModelBase causingComponent,
            IRepository repository)
        {
            var targetChannels = this.ComponentService.GetChannels(effectedComponent)
                                     ?.Where(ch => ch.TypeUrn.Equals(targetChannelTypeUrn))
                                     .ToArray();

            // Aggregate without a seed throws on an empty sequence, so the null and Any checks
            // make a component without matching channels count 0. For example, matching channels
            // with 1 and 2 qualifying references give 3.
            int count = targetChannels != null && targetChannels.Any()
                            ? targetChannels.Select(ch => this.CountChannelConnections(ch, causingComponent, repository)).Aggregate((interim, value) => interim + value)
                            : 0;

            if (effectedComponent is IComponentModel hostingComponent)
            {
                var subComponents = this.ComponentService.GetSubComponents(hostingComponent, repository).ToArray();

                foreach (var subComponent in subComponents)
                {
                    count += this.CountComponentsConnections(targetChannelTypeUrn, subComponent, causingComponent, repository);
                }
            }

            return count;
        }

        /// <summary>
        /// Counts the references to channel whose hosting component equals component, then adds the
        /// same count for each sub component of component, so references from anywhere in the
        /// causing component's tree are included.
        /// </summary>
        private int CountChannelConnections(
            IChannelModel channel,
            IComponentModelBase component,
            IRepository repository)
        {
            int count = 0;
            foreach (var channelRef in this.ChannelRefService.GetAssociatedChannelRefs(channel))
            {
                count += this.ComponentService.GetHostingComponent(channelRef).Equals(component) ? 1 : 0;
            }

            if (component is IComponentModel hostingComponent)
            {
                var subComponents = this.ComponentService.GetSubComponents(hostingComponent, repository).ToArray();

                foreach (var subComponent in subComponents)
                {
                    count += this.CountChannelConnections(channel, subComponent, repository);
                }
            }

            return count;
        }
    }
}
