namespace Sollemex.VisuModule.Editor.Models
{
    #region

    using System.ServiceModel.Syndication;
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

    /// <summary>
    /// Converts between the XML of a "VisuEditorSettings" entity and a VisuEditorSettingsModel.
    /// Only the Enabled flag is carried as model data.
    /// </summary>
    public class VisuEditorSettingsEntityParser : EntityParser, IEntityParser
    {
        private readonly IEntityXmlGenerator xmlGenerator;

        public VisuEditorSettingsEntityParser(IXmlInterpreter xmlInterpreter, IEntityXmlGenerator xmlGenerator)
            : base(xmlInterpreter)
        {
            this.xmlGenerator = xmlGenerator;
        }

        public override bool CanExecute(XElement xml)
        {
            // The shared interpreter is pointed at the given XML first, so this call replaces
            // whatever document it held before.
            this.XmlInterpreter.XmlFile = xml;
            if (this.XmlInterpreter.HasNode("EntityName"))
            {
                var entityName = this.XmlInterpreter.GetNodeValue("EntityName");
                // Only an exact, case-sensitive match is accepted. A missing EntityName node also
                // yields false.
                if (entityName == "VisuEditorSettings")
                {
                    return true;
                }
            }
            return false;
        }

        public IServiceObject Create(SyndicationItem syndicationItem)
        {
            // The model is created with the id taken from the syndication item, and its remaining
            // values are filled from the same item.
            var model = new VisuEditorSettingsModel(syndicationItem.CreateIdObject());
            this.Parse(model, syndicationItem);
            return model;
        }

        public XElement Serialize(IServiceObject model)
        {
            var logicEditorSettingsModel = model as IVisuEditorSettingsModel;
            var xmlFile = this.xmlGenerator.Create();
            this.XmlInterpreter.XmlFile = xmlFile;

            // XmlConvert writes lowercase "true" or "false" as XML expects, rather than the "True"
            // or "False" that bool.ToString gives.
            this.XmlInterpreter.SetNode("Enabled", XmlConvert.ToString(logicEditorSettingsModel.IsActive));
            // CanExecute later matches this value against "VisuEditorSettings".
            this.XmlInterpreter.SetNode("EntityName", logicEditorSettingsModel.SettingsId);
            this.XmlInterpreter.SetNode("EntityId", logicEditorSettingsModel.Id.Id);
            return this.XmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IServiceObject model)
        {
            var logicEditorSettingsModel = model as VisuEditorSettingsModel;
            // Reads the same Enabled element that Serialize writes.
            logicEditorSettingsModel.IsActive = this.XmlInterpreter.GetElementValueAs<bool>("Enabled");
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            var logicEditorSettingsModel = model as VisuEditorSettingsModel;
            // Raises change notification for IsActive so that bound views pick up the parsed
            // value.
            logicEditorSettingsModel.NotifyProperty(() => logicEditorSettingsModel.IsActive);
        }
    }
}
