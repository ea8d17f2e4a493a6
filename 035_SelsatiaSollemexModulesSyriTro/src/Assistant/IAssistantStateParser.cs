/*
 * Converts a syndication item into a service object for one EntityType category, and serializes a
 * service object back to an XML node.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    internal interface IAssistantStateParser
    {
        EntityType Category { get; }
        IServiceObject Create(SimpleSyndicationItem syndicationItem);

        XNode Serialize(IServiceObject model);
    }
}
