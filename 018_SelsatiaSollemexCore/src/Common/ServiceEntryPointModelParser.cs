using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Common
{
    /// <summary>
    /// Entry points are read-only: only Create is implemented, Serialize and SerializeToAtom throw
    /// NotSupportedException, there is no template and parsing reads nothing.
    /// </summary>
    public class ServiceEntryPointModelParser : ParserBase, IEntityParser
    {
        public ServiceEntryPointModelParser()
        {
        }

        public EntityType Category => EntityType.ServiceDocument;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            return new ServiceEntryPointModel(syndicationItem.Id);
        }

        public XNode Serialize(IServiceObject model) => throw new NotSupportedException();

        public XElement SerializeToAtom(IServiceObject model) => throw new NotSupportedException();

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
        }

        protected override void UpdateProperties(IServiceObject model)
        {
        }
    }
}
