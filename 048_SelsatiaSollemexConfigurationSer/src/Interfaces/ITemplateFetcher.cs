/*
 * Contract returning XML templates for an entity type and for an association. The representation
 * defaults to None.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface ITemplateFetcher
    {
        XElement GetTemplate(EntityType entityType, TemplateRepresentation representation = TemplateRepresentation.None);

        XElement GetAssociationTemplate();
    }
}
