using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// A channel (or channel mapping) that can be attached to a channel connector as sensor or actuator.
    /// </summary>
    public interface IChannelConnectorConnectable : IEntityModel, IGdsObject, IParameterHostBaseModel
    {
    }
}
