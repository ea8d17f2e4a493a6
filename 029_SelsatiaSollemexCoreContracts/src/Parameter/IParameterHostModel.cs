/*
 * Visualization element host model that also exposes its parameters as a list you can look up by
 * key.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    public interface IParameterHostModel : IVisualizationElementHostModel
    {
        IParameterModelBaseList Parameters { get; }
    }
}
