namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Parameter;

    /// <summary>
    /// This class updates parameters with <see cref="IParameterChannelBase"/> which links directly to a channel, the channel should be a child of the device or component (which is linked by the parent-child relation at <see cref="AdditionalChannelBasedParameterUpdateOperation{TParam,TChannel}"/>).
    /// E.g. Circuit 1 should connected to the first binary input of a device, instead of the first binary input it could also be connected to a PWM output (this is prevented by this class).
    /// </summary>
    public class AdditionalChannelParameterUpdateOperation : AdditionalChannelBasedParameterUpdateOperation<IGenericParameterChannelModel, IChannelModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalChannelParameterUpdateOperation" /> class.
        /// </summary>
        /// <param name="addressingScheme">
        /// The addressing scheme.
        /// </param>
        public AdditionalChannelParameterUpdateOperation(IEntityAddressingScheme addressingScheme) 
            : base(addressingScheme)
        {
        }

        /// <inheritdoc />
        protected override bool SourceContainsValidTarget(IGenericParameterChannelModel channelGenericParameter, IChannelModel linkedChannel, IRepository repository)
        {
            // The linked channel is valid only if its type URN is among the parameter's allowed
            // values, so a link to a channel of another type is rejected.
            return channelGenericParameter.Values.Contains(linkedChannel.TypeUrn);
        }
    }
}
