/*
 * Parses and serializes security areas, which are zones with the SecurityArea subtype plus extra
 * arming settings. CanExecute accepts content only when a Subtype node exists, Type is Zone and
 * Subtype is SecurityArea. Create builds a SecurityAreaModel from the item's Id and fills it
 * through Parse. InternalParse runs the inherited zone parse first, then reads nine scalar
 * settings and a separated list of external-detector events; Serialize writes the same keys onto
 * the inherited zone XML. UpdateProperties raises change notifications for these ten properties
 * after the inherited ones.
 */
using System;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.NotTranslatedResources;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser
{
    /// <summary>
    /// Parser for a security area model
    /// </summary>
    public class SecurityAreaModelParser : ZoneModelParser
    {
        #region Constructors

        public SecurityAreaModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher templateFetcher)
            : base(xmlInterpreterCreator, templateFetcher)
        {
        }

        #endregion

        #region Methods

        /// <see cref="ModelParserBase.Serialize"/>
        public override XNode Serialize(IServiceObject model)
        {
            // This is a direct cast: a model of another type throws InvalidCastException here, so
            // only a null model reaches the ArgumentNullException below.
            ISecurityAreaModel securityAreaModel = (ISecurityAreaModel)model;
            if (securityAreaModel == null)
            {
                throw new ArgumentNullException("model");
            }

            // The zone serializer runs first and its element is reopened through an interpreter,
            // so the security-area settings land in the same element that is returned.
            var serializedModel = base.Serialize(model) as XElement;
            IXmlInterpreter xmlInterpreter = this.CreateXmlInterpreter(serializedModel);
            
            xmlInterpreter.SetCustomTypeNode(XmlConstants.StayArmed,                    securityAreaModel.StayArmed);
            xmlInterpreter.SetCustomTypeNode(XmlConstants.PreAlarmDuration,             securityAreaModel.PreAlarmDuration);
            xmlInterpreter.SetCustomTypeNode(XmlConstants.Inevitability,                securityAreaModel.Inevitability);
            xmlInterpreter.SetCustomTypeNode(XmlConstants.Delay,                        securityAreaModel.Delay);
            xmlInterpreter.SetCustomTypeNode(XmlConstants.PetImmunity,                  securityAreaModel.PetImmunity);
            xmlInterpreter.SetCustomTypeNode(XmlConstants.TwoTrigger,                   securityAreaModel.TwoTrigger);
            xmlInterpreter.SetCustomTypeNode(XmlConstants.TwoTriggerTime,               securityAreaModel.TwoTriggerTime);
            xmlInterpreter.SetCustomTypeNode(XmlConstants.ArmingOrder,                  securityAreaModel.ArmingOrder);
            xmlInterpreter.SetCustomTypeNode(XmlConstants.ExternalDetectors,            securityAreaModel.ExternalDetectors);
            // The list is written with the same key and AlarmEventsSeparator that InternalParse
            // uses to read it back; changing one side alone would break the round trip.
            xmlInterpreter.SetListToNode(XmlConstants.ExternalDetectorEvents, XmlConstants.AlarmEventsSeparator, securityAreaModel.SelectedEventsForExternalDetectors);

            return xmlInterpreter.XmlFile;
        }

        /// <see cref="ParserBase.CanExecute"/>
        public override bool CanExecute(XElement xml)
        {
            var xmlInterpreter = this.CreateXmlInterpreter(xml);
            // Checking for Subtype first means that content without that node returns false before
            // Type or Subtype is read as an enum.
            if (!xmlInterpreter.HasNode("Subtype"))
            {
                return false;
            }

            // Both conditions must hold: the Type must be Zone and the Subtype must be
            // SecurityArea. Other area subtypes are handled elsewhere.
            if (xmlInterpreter.GetCustomTypeValue<TypedElementTypeEnum>("Type") == TypedElementTypeEnum.Zone)
            {
                // For example, Type Zone with Subtype SecurityArea gives true, while Type Zone
                // with any other subtype, or any Type other than Zone, gives false.
                return xmlInterpreter.GetCustomTypeValue<TypedElementSubTypeEnum>("Subtype").Equals(TypedElementSubTypeEnum.SecurityArea);
            }

            return false;
        }

        /// <see cref="ModelParserBase.GetXmlTemplate"/>
        public override XElement GetXmlTemplate()
        {
            // A fresh XElement is parsed on each call, so callers can edit the template without
            // affecting one another.
            return XElement.Parse(SpecializedXmlTemplates.SecurityAreaTemplate);
        }

        // <see cref="IModelParser.Create"/>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            SecurityAreaModel model = new SecurityAreaModel(syndicationItem.Id);
            this.Parse(model, syndicationItem);

            return model;
        }

        /// <see cref="ModelParserBase.InternalParse"/>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // Zone fields are filled before the security-area settings. Because the type check
            // comes after the base parse, a wrong model type fails only once the base has run.
            base.InternalParse(xmlInterpreter, model);

            var securityAreaModel = model as ISecurityAreaModel;
            // A null model and a model of another type both throw ArgumentNullException here.
            if (!(model is ISecurityAreaModel))
            {
                throw new ArgumentNullException("model");
            }

            // PreAlarmDuration, Delay, TwoTriggerTime and ArmingOrder are read as int and the rest
            // as bool; Serialize writes each of these keys with SetCustomTypeNode from the same
            // properties.
            securityAreaModel.StayArmed                 = xmlInterpreter.GetCustomTypeValue<bool>(XmlConstants.StayArmed);
            securityAreaModel.PreAlarmDuration          = xmlInterpreter.GetCustomTypeValue<int>(XmlConstants.PreAlarmDuration);
            securityAreaModel.Inevitability             = xmlInterpreter.GetCustomTypeValue<bool>(XmlConstants.Inevitability);
            securityAreaModel.Delay                     = xmlInterpreter.GetCustomTypeValue<int>(XmlConstants.Delay);
            securityAreaModel.PetImmunity               = xmlInterpreter.GetCustomTypeValue<bool>(XmlConstants.PetImmunity);
            securityAreaModel.TwoTrigger                = xmlInterpreter.GetCustomTypeValue<bool>(XmlConstants.TwoTrigger);
            securityAreaModel.TwoTriggerTime            = xmlInterpreter.GetCustomTypeValue<int>(XmlConstants.TwoTriggerTime);
            securityAreaModel.ArmingOrder               = xmlInterpreter.GetCustomTypeValue<int>(XmlConstants.ArmingOrder);
            securityAreaModel.ExternalDetectors         = xmlInterpreter.GetCustomTypeValue<bool>(XmlConstants.ExternalDetectors);
            // The existing collection is updated rather than the property being reassigned, so
            // code holding a reference to SelectedEventsForExternalDetectors keeps the same
            // instance.
            securityAreaModel.SelectedEventsForExternalDetectors.Update(xmlInterpreter.GetListFromNode(XmlConstants.ExternalDetectorEvents, XmlConstants.AlarmEventsSeparator));
        }

        protected override void UpdateProperties(IServiceObject model)
        {
            base.UpdateProperties(model);

            // Base notifications go out first; a model that is not a SecurityAreaModel then throws
            // InvalidCastException.
            SecurityAreaModel securityAreaModelModel = (SecurityAreaModel)model;
            securityAreaModelModel.RaisePropertyChanged(() => securityAreaModelModel.PreAlarmDuration);
            securityAreaModelModel.RaisePropertyChanged(() => securityAreaModelModel.StayArmed);
            securityAreaModelModel.RaisePropertyChanged(() => securityAreaModelModel.Delay);
            securityAreaModelModel.RaisePropertyChanged(() => securityAreaModelModel.Inevitability);
            securityAreaModelModel.RaisePropertyChanged(() => securityAreaModelModel.PetImmunity);
            securityAreaModelModel.RaisePropertyChanged(() => securityAreaModelModel.TwoTrigger);
            securityAreaModelModel.RaisePropertyChanged(() => securityAreaModelModel.TwoTriggerTime);
            securityAreaModelModel.RaisePropertyChanged(() => securityAreaModelModel.ArmingOrder);
            securityAreaModelModel.RaisePropertyChanged(() => securityAreaModelModel.ExternalDetectors);
            securityAreaModelModel.RaisePropertyChanged(() => securityAreaModelModel.SelectedEventsForExternalDetectors);
        }

        #endregion
    }
}
