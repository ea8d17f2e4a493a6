using System;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Models
{
    /// <summary>
    /// Parser concerning <see cref="SdaSystemSettingsModel"/>.
    /// </summary>
    public class SdaProjectSettingsModelParser : ProjectPartModelParser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SdaProjectSettingsModelParser"/> class.
        /// </summary>
        /// <param name="xmlInterpreterCreator">The xml interpreter creator.</param>
        /// <param name="templateFetcher">The template fetcher.</param>
        public SdaProjectSettingsModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        /// <summary>
        /// Determines weather parser can be executed with the XML part.
        /// </summary>
        /// <param name="content">The XML element.</param>
        /// <returns><c>true</c> if <see cref="SdaSystemSettingsModel"/>
        /// can be constructed from the xml element content.</returns>
        public override bool CanExecute(XElement content)
        {
            // The parser applies only to parts whose SystemType element holds Sda.
            return this.CreateXmlInterpreter(content).GetCustomTypeValue<SystemTypeEnum>("SystemType").Equals(SystemTypeEnum.Sda);
        }

        /// <summary>
        /// Creates the object of class <see cref="SdaSystemSettingsModel"/>.
        /// </summary>
        /// <param name="syndicationItem">The syndication item.</param>
        /// <returns>New <see cref="SdaSystemSettingsModel"/></returns>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var newSystemTypeModel = new SdaSystemSettingsModel(syndicationItem.Id);
            this.Parse(newSystemTypeModel, syndicationItem);
            return newSystemTypeModel;
        }

        /// <summary>
        /// Serializes <see cref="SdaSystemSettingsModel"/>.
        /// </summary>
        /// <param name="model">The <see cref="SdaSystemSettingsModel"/> object.</param>
        /// <returns>Connect system XML body</returns>
        public override XNode Serialize(IServiceObject model)
        {
            // The base class writes the common project-part fields first; the SDA nodes are then
            // added to the same element.
            var element = base.Serialize(model) as XElement;
            var xmlInterpreter = this.CreateXmlInterpreter(element);
            // A model that is not an ISdaSystemSettingsModel is serialized with base fields only.
            if (model is ISdaSystemSettingsModel scsModel)
            {
                xmlInterpreter.SetGenericNode(nameof(ISdaSystemSettingsModel.IsSdaActive), scsModel.IsSdaActive);
                xmlInterpreter.SetGenericNode(nameof(ISdaSystemSettingsModel.SdaShortConnectorId), scsModel.SdaShortConnectorId);
                xmlInterpreter.SetGenericNode(nameof(ISdaSystemSettingsModel.SdaAuthorizationKey), scsModel.SdaAuthorizationKey);
                xmlInterpreter.SetGenericNode(nameof(ISdaSystemSettingsModel.SdaAuthorizationKeyName), scsModel.SdaAuthorizationKeyName);
                xmlInterpreter.SetGenericNode(nameof(ISdaSystemSettingsModel.SdaAutoConnect), scsModel.SdaAutoConnect);
                xmlInterpreter.SetGenericNode(nameof(ISdaSystemSettingsModel.SdaDeviceName), scsModel.SdaDeviceName);
            }
            // The XmlFile is returned rather than the element, so callers get whatever document
            // the interpreter wraps around it.
            return xmlInterpreter.XmlFile;
        }

        /// <summary>
        /// Gets the XML template required to generate the new xml body in project configuration system tab for <see cref="SdaSystemSettingsModel"/>.
        /// </summary>
        /// <returns>XML template for <see cref="SdaSystemSettingsModel"/></returns>
        public override XElement GetXmlTemplate()
        {
            return XElement.Parse(Selsatia.Sollemex.NotTranslatedResources.SpecializedXmlTemplates.SdaSystemProjectPartTemplate);
        }

        /// <summary>
        /// Parses the includes generic properties from baseclass <see cref="ProjectPartModelParser"/>.
        /// </summary>
        /// <param name="xmlInterpreter">The xml interpreter.</param>
        /// <param name="model">The model.</param>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            if (model is ISdaSystemSettingsModel sdaSystemSettingsModel)
            {
                // Base fields are parsed only for SDA models; any other model type is left
                // completely untouched.
                base.InternalParse(xmlInterpreter, sdaSystemSettingsModel);

                // Each property is read by its name, so renaming a property changes its XML node
                // name and breaks older project files.
                sdaSystemSettingsModel.IsSdaActive = xmlInterpreter.GetCustomTypeValue<bool>(nameof(sdaSystemSettingsModel.IsSdaActive));
                sdaSystemSettingsModel.SdaShortConnectorId = xmlInterpreter.GetCustomTypeValue<string>(nameof(sdaSystemSettingsModel.SdaShortConnectorId));
                sdaSystemSettingsModel.SdaAuthorizationKey = xmlInterpreter.GetCustomTypeValue<string>(nameof(sdaSystemSettingsModel.SdaAuthorizationKey));
                sdaSystemSettingsModel.SdaAuthorizationKeyName = xmlInterpreter.GetCustomTypeValue<string>(nameof(sdaSystemSettingsModel.SdaAuthorizationKeyName));
                sdaSystemSettingsModel.SdaAutoConnect = xmlInterpreter.GetCustomTypeValue<bool>(nameof(sdaSystemSettingsModel.SdaAutoConnect));
                sdaSystemSettingsModel.SdaDeviceName = xmlInterpreter.GetCustomTypeValue<string>(nameof(sdaSystemSettingsModel.SdaDeviceName));
            }
        }

        /// <inheritdoc/>
        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);

            // The check uses the concrete class because RaisePropertyChanged is not on the
            // interface, so other ISdaSystemSettingsModel implementations get no notifications.
            if (model is SdaSystemSettingsModel sdaSystemSettingsModel)
            {
                // Change notifications are raised after a parse because values are set in bulk,
                // and bound views must refresh.
                sdaSystemSettingsModel.RaisePropertyChanged(nameof(sdaSystemSettingsModel.IsSdaActive));
                sdaSystemSettingsModel.RaisePropertyChanged(nameof(sdaSystemSettingsModel.SdaShortConnectorId));
                sdaSystemSettingsModel.RaisePropertyChanged(nameof(sdaSystemSettingsModel.SdaAuthorizationKey));
                sdaSystemSettingsModel.RaisePropertyChanged(nameof(sdaSystemSettingsModel.SdaAuthorizationKeyName));
                sdaSystemSettingsModel.RaisePropertyChanged(nameof(sdaSystemSettingsModel.SdaAutoConnect));
                sdaSystemSettingsModel.RaisePropertyChanged(nameof(sdaSystemSettingsModel.SdaDeviceName));
            }
        }
    }

    /// <summary>
    ///     Factory for Secure Device Access application settings interface.
    /// </summary>
    public class SdaApplicationSettingsModelFactory : IApplicationSettingsModelFactory<ISdaApplicationSettingsModel>
    {
        /// <summary>
        /// Creates a application settings model with different settings.
        /// </summary>
        /// <param name="idObject">id object</param>
        /// <param name="settingsId">string id of the setting</param>
        /// <returns><see cref="ISdaApplicationSettingsModel"/></returns>
        public ISdaApplicationSettingsModel Create(IIdObject idObject, string settingsId)
        {
            // New application settings always start active, with the entity name set to the
            // settings id.
            return new SdaApplicationSettingsModel(idObject) { IsActive = true, EntityName = settingsId };
        }
    }
}
