/*
 * Parser for one project-setting entity, selected by its settingsId. CanExecute accepts only XML
 * whose EntityName equals that id. Create builds the model through the injected factory and fills
 * it through Parse. Serialize and InternalParse carry the model's IsActive flag as an Enabled
 * element.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    public class ApplicationSettingsEntityParser<TApplicationSettingsType> : EntityParserBase where TApplicationSettingsType : IApplicationSettingsModel
    {
        private readonly IApplicationSettingsModelFactory<TApplicationSettingsType> modelFactory;
        private readonly string settingsId;

        public ApplicationSettingsEntityParser(
            Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            ITemplateFetcher templateFetcher,
            string settingsId,
            IApplicationSettingsModelFactory<TApplicationSettingsType> modelFactory)
            : base(xmlInterpreterCreator, templateFetcher)
        {
            this.settingsId = settingsId;
            this.modelFactory = modelFactory;
        }

        public override EntityType Category => EntityType.ProjectSetting;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The model receives the syndication item's id and this parser's settingsId before the
            // XML is read into it.
            var settings = modelFactory.Create(syndicationItem.Id, settingsId);
            Parse(settings, syndicationItem);

            return settings;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // A model that is not an IApplicationSettingsModel is still serialized, with Enabled
            // written as false.
            var appSettings = model as IApplicationSettingsModel;
            var interpreter = BeginSerialize(model);

            // The Value node gets a single Enabled child in the configuration namespace, and
            // XmlConvert writes the flag as "true" or "false".
            interpreter.SetNodeElements(
                "Value",
                new[] { new XElement(XmlNamespace.Configuration + "Enabled", XmlConvert.ToString(appSettings?.IsActive ?? false)) });

            return interpreter.XmlFile;
        }

        public override bool CanExecute(XElement xml)
        {
            // Builds an interpreter over the raw content only to compare its EntityName ordinally
            // with settingsId.
            return CreateXmlInterpreter(xml).GetNodeValue("EntityName") == settingsId;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            if (model is IApplicationSettingsModel setting)
            {
                setting.IsActive = xmlInterpreter.GetCustomTypeValue<bool>("Enabled");
            }
        }
        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);
            var settingsModel = model as ProjectSettingModel;
            // IsActive is notified only for ProjectSettingModel instances, after the base has
            // notified LogicalName.
            settingsModel?.NotifyProperty(() => settingsModel.IsActive);
        }
    }
}
