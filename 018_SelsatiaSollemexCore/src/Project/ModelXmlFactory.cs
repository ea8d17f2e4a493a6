/*
 * Builds a service object from an entity's XML. The parser registry picks a parser for the entity
 * type and XML, and that parser creates the object from an item carrying the given id and the XML
 * as content.
 */
namespace Selsatia.Sollemex.Core.Project
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Types;

    internal class ModelXmlFactory : IModelXmlFactory
    {
        private readonly IParserRegistration parserRegistration;

        public ModelXmlFactory(IParserRegistration parserRegistration)
        {
            this.parserRegistration = parserRegistration;
        }

        public IServiceObject CreateServiceObject(EntityType entityType, System.Xml.Linq.XElement xml, IIdObject idObject)
        {
            var parser = this.parserRegistration.GetSuitableParser(entityType, xml);
            var syndicationItem = new SimpleSyndicationItem { Id = idObject, Content = xml };

            // Without a suitable parser the result is null.
            if (parser == null)
            {
                return null;
            }

            return parser.Create(syndicationItem);
        }
    }
}
