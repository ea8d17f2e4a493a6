/*
 * Parses and serializes module-settings entities of the ApplicationSettings category, with one
 * parser instance per settings id. CanExecute loads the XML into the shared interpreter and
 * accepts it only when its EntityName equals that id, so several instances can share the category.
 * Create asks the model factory for a model built from the item's id object and the settings id,
 * then runs the base Parse on it. InternalParse and UpdateProperties are the hooks overridden here
 * to read Enabled and to announce IsActive.
 */
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.ModuleSettings
{
    public class ModuleSettingsEntityParser<TModuleSettingsType> : EntityParserBase
        where TModuleSettingsType : IModuleSettingsModel
    {
        private readonly IModuleSettingsModelFactory<TModuleSettingsType> modelFactory;
        private readonly string settingsId;

        public ModuleSettingsEntityParser(XmlInterpreterFallbackDecorator xmlInterpreter, ITemplateFetcher templateFetcher, string settingsId, IModuleSettingsModelFactory<TModuleSettingsType> modelFactory)
            : base(xmlInterpreter, templateFetcher)
        {
            this.settingsId = settingsId;
            this.modelFactory = modelFactory;
        }

        protected override EntityType Category
        {
            get
            {
                return EntityType.ApplicationSettings;
            }
        }

        public override IServiceObject Create(SyndicationItem syndicationItem)
        {
            var model = modelFactory.Create(syndicationItem.CreateIdObject(), this.settingsId);

            this.Parse(model, syndicationItem);

            return model;
        }

        public override XElement Serialize(IServiceObject model)
        {
            var settingsModel = model as IModuleSettingsModel;

            // The base Serialize runs first and its return value is ignored; the result is read
            // from the interpreter's XmlFile afterwards.
            base.Serialize(model);
            // XmlConvert writes the flag as lowercase "true" or "false".
            XmlInterpreter.AddNodesWithValues("Value", "Enabled", new[] { XmlConvert.ToString(settingsModel.IsActive) });

            return XmlInterpreter.XmlFile;
        }

        protected override bool CanExecute(XElement xml)
        {
            // Assigning XmlFile makes the node reads below work on this element. The element stays
            // loaded in the interpreter after the method returns.
            this.XmlInterpreter.XmlFile = xml;
            if (!this.XmlInterpreter.HasNode("EntityName"))
            {
                return false;
            }

            string settingsId = this.XmlInterpreter.GetNodeValue("EntityName");
            // This is plain string equality, so case and whitespace must match the settings id
            // exactly.
            return settingsId == this.settingsId;
        }

        protected override void InternalParse(IServiceObject model)
        {
            var settingsModel = model as IModuleSettingsModel;
            // Reads Enabled from whatever XML the interpreter currently holds.
            settingsModel.IsActive = this.XmlInterpreter.GetCustomTypeValue<bool>("Enabled");
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);
            var settingsModel = model as IModuleSettingsModel;
            // Raises change notification for IsActive after the base has notified its own
            // properties.
            settingsModel.NotifyProperty(() => settingsModel.IsActive);
        }
    }
}
