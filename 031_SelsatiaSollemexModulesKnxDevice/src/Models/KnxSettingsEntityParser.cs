/*
 * Converts KnxSettings entities between their XML or syndication form and KnxSettingsModel. All
 * steps share the inherited XmlInterpreter and repoint its XmlFile at the element being handled,
 * so calls on one parser instance must not interleave. CanExecute decides whether an element
 * belongs here, Create builds a model from the item's id and hands it to the inherited Parse, and
 * the InternalParse and UpdateProperties overrides supply the KnxSettings-specific reading and
 * change notification.
 */
namespace Selsatia.Sollemex.Modules.KnxDevices.Models {
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;
    using System.ServiceModel.Syndication;
    using System.Xml;
    using System.Xml.Linq;

    public class KnxSettingsEntityParser : EntityParser, IEntityParser {
        private readonly IEntityXmlGenerator xmlGenerator;

        public KnxSettingsEntityParser(IXmlInterpreter xmlInterpreter, IEntityXmlGenerator xmlGenerator) : base(xmlInterpreter) {
            this.xmlGenerator = xmlGenerator;
        }

        public string SettingsId { get { return "KnxSettings"; } }

        /// <summary>
        /// Any exception from loading the element or reading EntityName counts as "not mine", so
        /// malformed XML yields false instead of propagating.
        /// </summary>
        public override bool CanExecute(XElement xml) {
            try {
                // Overwrites the interpreter's current document, the same one Serialize and
                // parsing use.
                this.XmlInterpreter.XmlFile = xml;
                return this.SettingsId == this.XmlInterpreter.GetNodeValue("EntityName");
            } catch {
                return false;
            }
        }

        public IServiceObject Create(SyndicationItem syndicationItem) {
            var settingsModel = new KnxSettingsModel(syndicationItem.CreateIdObject());
            this.Parse(settingsModel, syndicationItem);
            return settingsModel;
        }

        public XElement Serialize(IServiceObject model) {
            // The model must implement IDatapointSettingsModel; the SettingsId, IsActive and Id
            // values below come from it.
            var settingsModel = model as IDatapointSettingsModel;
            var xml = this.xmlGenerator.Create();
            this.XmlInterpreter.XmlFile = xml;

            // XmlConvert writes lowercase "true" or "false", the XML Schema boolean form that
            // parsing reads back from Enabled.
            this.XmlInterpreter.SetNode("Enabled", XmlConvert.ToString(settingsModel.IsActive));
            this.XmlInterpreter.SetNode("EntityName", settingsModel.SettingsId);
            this.XmlInterpreter.SetNode("EntityId", settingsModel.Id.Id);
            return this.XmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IServiceObject serviceObject) {
            var model = serviceObject as KnxSettingsModel;
            // Only Enabled is read here; EntityName and EntityId are not copied into the model by
            // this method.
            model.IsActive = this.XmlInterpreter.GetElementValueAs<bool>("Enabled");
        }

        protected override void UpdateProperties(IServiceObject model) {
            var settingModel = (KnxSettingsModel) model;
            // Raises the change notification for IsActive, because the IsActive setter raises none
            // itself.
            settingModel.NotifyProperty(() => settingModel.IsActive);
        }
    }
}
