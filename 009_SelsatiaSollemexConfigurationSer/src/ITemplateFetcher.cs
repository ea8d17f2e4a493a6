/*
 * Provides XML templates per entity type and one template for associations.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface ITemplateFetcher
    {
        XElement GetTemplate(EntityType entityType);
        XElement GetAssociationTemplate();
    }
}
