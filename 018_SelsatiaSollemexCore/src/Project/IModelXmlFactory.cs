/*
 * Builds an IServiceObject from three inputs: the entity type, the XML element holding its data,
 * and its id object.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System.Xml.Linq;
namespace Selsatia.Sollemex.Core.Project
{
    internal interface IModelXmlFactory
    {
        IServiceObject CreateServiceObject(EntityType entityType,
                                           XElement xml,
                                           IIdObject idObject);
    }
}
