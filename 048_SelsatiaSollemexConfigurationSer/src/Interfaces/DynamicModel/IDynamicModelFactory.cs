/*
 * Builds a service object from an XML element, using the service connector passed alongside it.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel
{
    public interface IDynamicModelFactory
    {
        IServiceObject Create(IServiceConnector service, XElement xml);
    }
}
