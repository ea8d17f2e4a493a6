/*
 * A service object that owns a replaceable collection of parameter sets.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public interface IParameterSetsHost : IServiceObject
    {
        IParameterSets ParameterSets { get; set; }
    }
}
