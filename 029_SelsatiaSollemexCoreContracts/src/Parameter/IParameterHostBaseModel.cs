using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// Base of every model that hosts parameters (components, sub components, channels, functions ...);
    /// the parameters themselves are reached through <see cref="IParameterSetsHostModel"/> or
    /// <see cref="IGenericParameterHostModel"/>.
    /// </summary>
    public interface IParameterHostBaseModel : IEntityModel, IGdsObject
    {
    }
}
