/*
 * Converts between application XML and ApplicationModel for the Application entity category.
 * Create builds a model keyed by the syndication item's id and hands it to the base Parse.
 * InternalParse reads only the ApplicationType value. Serialize starts from the base serializer's
 * interpreter and adds the ApplicationType node, so type is the only application-specific field
 * written.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.CoreObjects
{
    public class ApplicationParser : EntityParserBase
    {
        public ApplicationParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher) : base(xmlInterpreterCreator, templateFetcher) { }

        public override EntityType Category => EntityType.Application;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The model takes its identity from the syndication item id before any XML content is
            // read.
            ApplicationModel applicationModel = new ApplicationModel(syndicationItem.Id);
            this.Parse(applicationModel, syndicationItem);

            return applicationModel;
        }

        public override XNode Serialize(IServiceObject model)
        {
            ApplicationModel applicationModel = model as ApplicationModel;

            IXmlInterpreter xmlInterpreter = BeginSerialize(model);

            // Written under the same node name that InternalParse reads, so a serialized model
            // parses back to the same type.
            xmlInterpreter.SetGenericNode("ApplicationType", applicationModel.Type);

            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            ApplicationModel applicationModel = model as ApplicationModel;
            // Rejects any model that is not an ApplicationModel, including null, before its type
            // is assigned.
            if (!(model is ApplicationModel))
            {
                throw new InvalidOperationException("The application model is null. Can't run the internal parse");
            }

            applicationModel.Type = xmlInterpreter.GetCustomTypeValue<ApplicationType>("ApplicationType");
        }
    }
}
