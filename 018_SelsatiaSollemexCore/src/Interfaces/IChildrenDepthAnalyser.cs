/*
 * Contract that measures the depth of a service object's children.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface IChildrenDepthAnalyser
    {
        int GetDepth(IServiceObject serviceObject);
    }
}
