using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Common
{
    /// <summary>
    /// Only Create is implemented here; Serialize, SerializeToAtom and the template are left to
    /// subclasses, and parsing reads nothing.
    /// </summary>
    public abstract class ServiceEntryPointModelParser : ParserBase, IEntityParser
    {
        protected ServiceEntryPointModelParser()
        {
        }

        public EntityType Category => EntityType.ServiceDocument;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            return new ServiceEntryPointModel(syndicationItem.Id);
        }

        public abstract XNode Serialize(IServiceObject model);

        public abstract XElement GetXmlTemplate();

        public abstract XElement SerializeToAtom(IServiceObject model);

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
        }
    }
}
