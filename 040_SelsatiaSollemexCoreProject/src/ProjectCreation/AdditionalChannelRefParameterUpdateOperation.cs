namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Parameter;

    /// <summary>
    /// This class updates parameters with <see cref="IParameterChannelBase"/> which contains a <see cref="IChannelRefModel"/> as linked channel.
    /// It changes the source of the parameter if it is not a valid target compared to the children (e.g. when a channel starts containing another function based on the children of a device or a channel/subcomponent is moved to another component).
    /// </summary>
    public class AdditionalChannelRefParameterUpdateOperation : AdditionalChannelBasedParameterUpdateOperation<IGenericParameterChannelRefModel, IChannelRefModel>
    {
        /// <summary>
        /// Resolves the channel behind a reference, which may be missing.
        /// </summary>
        private readonly IChannelRefService channelRefService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalChannelRefParameterUpdateOperation" /> class.
        /// </summary>
        /// <param name="addressingScheme">
        ///     The addressing scheme.
        /// </param>
        /// <param name="channelRefService">
        ///     The channel service.
        /// </param>
        public AdditionalChannelRefParameterUpdateOperation(IEntityAddressingScheme addressingScheme, IChannelRefService channelRefService)
            : base(addressingScheme)
        {
            this.channelRefService = channelRefService;
        }

        /// <inheritdoc />
        protected override bool SourceContainsValidTarget(IGenericParameterChannelRefModel channelRefGenericParameter, IChannelRefModel linkedChannelRef, IRepository repository)
        {
            // A reference that resolves to no channel counts as an invalid target. Otherwise the
            // channel's type must be one of the type URNs the parameter allows.
            return this.channelRefService.GetAssociatedChannel(linkedChannelRef, repository) is { } channel && channelRefGenericParameter.Values.Contains(channel.TypeUrn);
        }
    }
}
