/*
 * Converts between the XML of a configuration-service entry named "VisuEditorSettings" and a
 * VisuEditorSettingsModel, building on EntityParserBase. CanExecute decides whether a piece of XML
 * belongs to this parser by its EntityName node. Create builds a model carrying the syndication
 * item's id and hands it to the base Parse; the InternalParse and UpdateProperties overrides read
 * the Enabled flag into IsActive and raise its change notification. Serialize goes the other way,
 * filling a freshly generated document with Enabled, EntityName and EntityId.
 */
namespace Sollemex.VisuModule.Editor.Models
{
    #region

    using System;
    using System.Xml;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Sollemex.VisuModule.Editor.Contracts.Public;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    #endregion

    public class VisuEditorSettingsEntityParser : EntityParserBase, IEntityParser
    {
        /// <summary>
        /// Supplies the empty entity document that Serialize fills in.
        /// </summary>
        private readonly IEntityXmlGenerator xmlGenerator;

        public VisuEditorSettingsEntityParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher, IEntityXmlGenerator xmlGenerator)
            : base(xmlInterpreterCreator, templateFetcher)
        {
            this.xmlGenerator = xmlGenerator;
        }

        public override EntityType Category
        {
            get { return EntityType.ApplicationSettings; }
        }

        public override bool CanExecute(XElement xml)
        {
            // An interpreter is made for the given XML.
            var xmlInterpreter = this.CreateXmlInterpreter(xml);
            if (xmlInterpreter.HasNode("EntityName"))
            {
                var entityName = xmlInterpreter.GetNodeValue("EntityName");
                // The match is exact and case-sensitive, so a different casing gives false, and so
                // does XML with no EntityName node.
                if (entityName == "VisuEditorSettings")
                {
                    return true;
                }
            }
            return false;
        }

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new VisuEditorSettingsModel(syndicationItem.Id);
            this.Parse(model, syndicationItem);
            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // Callers must pass an IVisuEditorSettingsModel, because the `as` cast yields null for
            // any other type.
            var visuEditorSettingsModel = model as IVisuEditorSettingsModel;
            var xmlFile = this.xmlGenerator.Create();
            var xmlInterpreter = this.CreateXmlInterpreter(xmlFile);

            // XmlConvert writes the lowercase XML Schema form, "true" or "false", into the same
            // Enabled node that InternalParse reads back.
            xmlInterpreter.SetNode("Enabled", XmlConvert.ToString(visuEditorSettingsModel.IsActive));
            xmlInterpreter.SetNode("EntityName", visuEditorSettingsModel.EntityName);
            // The bare Id value is written here, while Create takes the id straight from the
            // syndication item.
            xmlInterpreter.SetNode("EntityId", visuEditorSettingsModel.Id.Id);
            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // This cast needs the concrete model class rather than the interface, and any other
            // IServiceObject gives null.
            var visuEditorSettingsModel = model as VisuEditorSettingsModel;
            visuEditorSettingsModel.IsActive = xmlInterpreter.GetCustomTypeValue<bool>("Enabled");
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            var visuEditorSettingsModel = model as VisuEditorSettingsModel;
            // The expression names IsActive, the one property InternalParse sets.
            visuEditorSettingsModel.NotifyProperty(() => visuEditorSettingsModel.IsActive);
        }
    }
}
