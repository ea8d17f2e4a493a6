/*
 * Shared base for parsers of project-part entities in the Project category. Derived classes supply
 * Create, while this class writes and reads the SystemType field. Serialize lets the base write
 * first, then adds SystemType to the interpreter's XmlFile and returns it. InternalParse reads
 * SystemType back into the model.
 */
using System;
using System.ServiceModel.Syndication;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Project
{
    public abstract class ProjectPartModelParser : EntityParserBase, IEntityParser
    {
        protected ProjectPartModelParser(XmlInterpreterFallbackDecorator xmlInterpreter, ITemplateFetcher xgenFetcher) : base(xmlInterpreter, xgenFetcher)
        {
        }

        protected override EntityType Category
        {
            get
            {
                return EntityType.Project;
            }
        }

        public abstract override IServiceObject Create(SyndicationItem syndicationItem);

        public override XElement Serialize(IServiceObject model)
        {
            base.Serialize(model);
            // A model that does not implement IProjectPartModel is rejected with
            // ArgumentNullException, after the base has already serialized it.
            var tModel = model as IProjectPartModel;
            if (tModel == null)
            {
                throw new ArgumentNullException("model");
            }

            XmlInterpreter.SetCustomTypeNode("SystemType", tModel.SystemType);

            return XmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IServiceObject model)
        {
            // Here the model must be a ProjectPartModel or a subclass of it. An object that only
            // implements IProjectPartModel is rejected with InvalidOperationException.
            var projectPartModel = model as ProjectPartModel;
            if (projectPartModel == null)
            {
                throw new InvalidOperationException("The project part model is null. Can't run the internal parse");
            }

            projectPartModel.SystemType = XmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType");
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            // Adds nothing to the base, so SystemType gets no change notification from this
            // parser.
            base.UpdateProperties(model);
        }
    }
}
