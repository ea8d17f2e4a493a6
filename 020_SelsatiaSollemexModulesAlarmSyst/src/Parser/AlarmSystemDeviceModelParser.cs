/*
 * Converts alarm-system device entries between syndication items and an alarm-system device model,
 * and writes the model back out as XML. Create builds a model whose id comes from the item and
 * passes it to the inherited Parse. InternalParse overrides the base parsing hook: it reads every
 * alarm, vital-time, GSM and hardware node through the shared XmlInterpreter, then defers to the
 * base parser. UpdateProperties raises change notifications for those same properties, and
 * CanExecute reuses Create to recognise alarm systems. Serialize works in the opposite order,
 * writing base fields first, then the alarm and GSM nodes, and returns the interpreter's
 * accumulated XmlFile.
 */
using System;
using System.ServiceModel.Syndication;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser
{
    /// <summary>
    /// Handles one device category. The three overrides for reading, notifying and writing must
    /// stay in step: a property added to one usually needs matching lines in the other two.
    /// </summary>
    public class AlarmSystemDeviceModelParser : DeviceModelParser, IEntityParser
    {
        /// <summary>
        /// Returns true only when the parsed model is an IAlarmSystemDeviceModel whose SystemType
        /// is AlarmSystem. An item whose SystemType is anything else yields false, even though a
        /// model was fully built for it.
        /// </summary>
        public override bool CanExecute(SyndicationItem syndicationItem)
        {
            // Runs the whole Create path, including parsing, just to read SystemType. A failure
            // inside parsing therefore surfaces from CanExecute rather than producing false.
            var model = Create(syndicationItem) as IAlarmSystemDeviceModel;
            return model != null && model.SystemType.Equals(SystemTypeEnum.AlarmSystem);
        }

        /// <summary>
        /// Always constructs an AlarmSystemDeviceModel, whatever the item contains. Choosing
        /// between parsers is left to CanExecute.
        /// </summary>
        public override IServiceObject Create(SyndicationItem syndicationItem)
        {
            // The id object is taken from the syndication item before any field is parsed, so the
            // model carries its identity while the inherited Parse fills it.
            var model = new AlarmSystemDeviceModel(syndicationItem.CreateIdObject());

            Parse(model, syndicationItem);

            return model;
        }

        /// <summary>
        /// Writes the model into the XmlInterpreter shared with the base parser and returns the
        /// interpreter's XmlFile rather than a freshly built element.
        /// </summary>
        public override XElement Serialize(IServiceObject model)
        {
            var alarmSystemDeviceModel = model as IAlarmSystemDeviceModel;
            // This throws for a wrong model type as well as for null, so a non-alarm model also
            // produces ArgumentNullException with the name "model".
            if (alarmSystemDeviceModel == null)
                throw new ArgumentNullException("model");

            // The returned element is discarded. The base call matters because it writes the
            // common device nodes into XmlInterpreter before the alarm-specific nodes below are
            // added to the same document.
            base.Serialize(model);

            // GsmConfiguration must be non-null here, because each of its members is dereferenced
            // directly. Typed values (bool flags and the APN protocol) go through
            // SetCustomTypeNode, while the string settings below use SetNode.
            XmlInterpreter.SetCustomTypeNode("GsmAutomaticConfiguration", alarmSystemDeviceModel.GsmConfiguration.AutomaticConfiguration);
            XmlInterpreter.SetCustomTypeNode("GsmAPNProtocol", alarmSystemDeviceModel.GsmConfiguration.CurrentApnProtocol);
            XmlInterpreter.SetCustomTypeNode("GsmDataEnable", alarmSystemDeviceModel.GsmConfiguration.DataEnable);
            XmlInterpreter.SetNode("GsmAPN", alarmSystemDeviceModel.GsmConfiguration.APN);
            XmlInterpreter.SetNode("GsmProxyIp", alarmSystemDeviceModel.GsmConfiguration.ProxyIp);
            XmlInterpreter.SetNode("GsmProxyPort", alarmSystemDeviceModel.GsmConfiguration.ProxyPort);
            XmlInterpreter.SetNode("GsmUserName", alarmSystemDeviceModel.GsmConfiguration.UserName);
            XmlInterpreter.SetNode("GsmPassword", alarmSystemDeviceModel.GsmConfiguration.Password);
            XmlInterpreter.SetNode("GsmServerIp", alarmSystemDeviceModel.GsmConfiguration.ServerIp);
            XmlInterpreter.SetNode("GsmMCC", alarmSystemDeviceModel.GsmConfiguration.MCC);
            XmlInterpreter.SetNode("GsmMNC", alarmSystemDeviceModel.GsmConfiguration.MNC);
            XmlInterpreter.SetNode("GsmModuleIp", alarmSystemDeviceModel.GsmConfiguration.GsmModuleIp);
            XmlInterpreter.SetNode("GsmModulePort", alarmSystemDeviceModel.GsmConfiguration.GsmModulePort);

            // The node names match the property names here. InternalParse reads them back with the
            // same names, so renaming one side breaks the round trip.
            XmlInterpreter.SetCustomTypeNode("AlertingOutDoorSireneAcousticSignalDuration", alarmSystemDeviceModel.AlertingOutDoorSireneAcousticSignalDuration);
            XmlInterpreter.SetCustomTypeNode("AlertingOutDoorSireneOpticalSignalDuration", alarmSystemDeviceModel.AlertingOutDoorSireneOpticalSignalDuration);
            XmlInterpreter.SetCustomTypeNode("AlertingOutDoorSireneOpticalConfirmation", alarmSystemDeviceModel.AlertingOutDoorSireneOpticalConfirmation);
            XmlInterpreter.SetCustomTypeNode("AlertingInDoorSireneAcousticSignalDuration", alarmSystemDeviceModel.AlertingInDoorSireneAcousticSignalDuration);
            XmlInterpreter.SetCustomTypeNode("AlertingInDoorSireneIsAwayArmed", alarmSystemDeviceModel.AlertingInDoorSireneIsAwayArmed);
            XmlInterpreter.SetCustomTypeNode("AlarmForwardingActivated", alarmSystemDeviceModel.AlarmForwardingActivated);
            XmlInterpreter.SetCustomTypeNode("AlarmForwardingOnlyAtKeypads", alarmSystemDeviceModel.AlarmForwardingOnlyAtKeypads);
            XmlInterpreter.SetCustomTypeNode("FireAlarmActivated", alarmSystemDeviceModel.FireAlarmActivated);
            XmlInterpreter.SetCustomTypeNode("PanicAlarmActivated", alarmSystemDeviceModel.PanicAlarmActivated);
            XmlInterpreter.SetCustomTypeNode("MedicalAlarmActivated", alarmSystemDeviceModel.MedicalAlarmActivated);
            XmlInterpreter.SetCustomTypeNode("VitalAlarmActivated", alarmSystemDeviceModel.VitalAlarmActivated);
            // The XML node names drop the "Pin" part: the FireAlarmPinCode property is stored
            // under "FireAlarmCode", and likewise for the other three codes. InternalParse reads
            // these codes back with GetNodeValue as plain strings.
            XmlInterpreter.SetCustomTypeNode("FireAlarmCode", alarmSystemDeviceModel.FireAlarmPinCode);
            XmlInterpreter.SetCustomTypeNode("PanicAlarmCode", alarmSystemDeviceModel.PanicAlarmPinCode);
            XmlInterpreter.SetCustomTypeNode("MedicalAlarmCode", alarmSystemDeviceModel.MedicalAlarmPinCode);
            XmlInterpreter.SetCustomTypeNode("VitalAlarmCode", alarmSystemDeviceModel.VitalAlarmPinCode);
            // The six vital time-slot boundaries are written with SetGenericNode. InternalParse
            // reads them back as DateTime values through GetCustomTypeValue.
            XmlInterpreter.SetGenericNode("FirstVitalStartTime", alarmSystemDeviceModel.FirstVitalStartTime);
            XmlInterpreter.SetGenericNode("FirstVitalEndTime", alarmSystemDeviceModel.FirstVitalEndTime);
            XmlInterpreter.SetGenericNode("SecondVitalStartTime", alarmSystemDeviceModel.SecondVitalStartTime);
            XmlInterpreter.SetGenericNode("SecondVitalEndTime", alarmSystemDeviceModel.SecondVitalEndTime);
            XmlInterpreter.SetGenericNode("ThirdVitalStartTime", alarmSystemDeviceModel.ThirdVitalStartTime);
            XmlInterpreter.SetGenericNode("ThirdVitalEndTime", alarmSystemDeviceModel.ThirdVitalEndTime);
            XmlInterpreter.SetCustomTypeNode("NumberOfVitalEntriesTimeSlots", alarmSystemDeviceModel.NumberOfVitalEntriesTimeSlots);
            XmlInterpreter.SetCustomTypeNode("PanicAlarmByIndoorSirenActive", alarmSystemDeviceModel.PanicAlarmByIndoorSirenActive);
            XmlInterpreter.SetCustomTypeNode("PanicAlarmByOutdoorSirenActive", alarmSystemDeviceModel.PanicAlarmByOutdoorSirenActive);

            XmlInterpreter.SetNode("HardwareId", alarmSystemDeviceModel.HardwareId);

            // XmlFile already holds both the base nodes and the alarm nodes written above.
            return XmlInterpreter.XmlFile;
        }

        /// <summary>
        /// Builds the XML skeleton from the embedded AlarmSystemDeviceTemplate resource string.
        /// XElement.Parse throws XmlException if that resource is not well-formed XML.
        /// </summary>
        protected override XElement GetXmlTemplate()
        {
            var template = XElement.Parse(Resources.AlarmSystemDeviceTemplate);
            // Category comes from the base class. TemplateRepresentation.DeviceSecurity selects
            // the representation that PrepareExplicitTemplate applies to the parsed template.
            return TemplateFileFetcher.PrepareExplicitTemplate(Category, template, TemplateRepresentation.DeviceSecurity);
        }

        /// <summary>
        /// Fills the model from the nodes already loaded into XmlInterpreter. The alarm-specific
        /// fields are read first and the base fields last, the reverse of the order used in
        /// Serialize.
        /// </summary>
        protected override void InternalParse(IServiceObject serviceObject)
        {
            var alarmSystemDeviceModel = serviceObject as IAlarmSystemDeviceModel;
            // As in Serialize, a model of the wrong type is reported as ArgumentNullException,
            // here with the name "serviceObject".
            if (alarmSystemDeviceModel == null)
                throw new ArgumentNullException("serviceObject");
            alarmSystemDeviceModel.AlertingOutDoorSireneAcousticSignalDuration = XmlInterpreter.GetCustomTypeValue<int>("AlertingOutDoorSireneAcousticSignalDuration");
            alarmSystemDeviceModel.AlertingOutDoorSireneOpticalSignalDuration = XmlInterpreter.GetCustomTypeValue<int>("AlertingOutDoorSireneOpticalSignalDuration");
            alarmSystemDeviceModel.AlertingOutDoorSireneOpticalConfirmation = XmlInterpreter.GetCustomTypeValue<bool>("AlertingOutDoorSireneOpticalConfirmation");
            alarmSystemDeviceModel.AlertingInDoorSireneAcousticSignalDuration = XmlInterpreter.GetCustomTypeValue<int>("AlertingInDoorSireneAcousticSignalDuration");
            alarmSystemDeviceModel.AlertingInDoorSireneIsAwayArmed = XmlInterpreter.GetCustomTypeValue<bool>("AlertingInDoorSireneIsAwayArmed");
            alarmSystemDeviceModel.FireAlarmActivated = XmlInterpreter.GetCustomTypeValue<bool>("FireAlarmActivated");
            alarmSystemDeviceModel.PanicAlarmActivated = XmlInterpreter.GetCustomTypeValue<bool>("PanicAlarmActivated");
            alarmSystemDeviceModel.MedicalAlarmActivated = XmlInterpreter.GetCustomTypeValue<bool>("MedicalAlarmActivated");
            alarmSystemDeviceModel.VitalAlarmActivated = XmlInterpreter.GetCustomTypeValue<bool>("VitalAlarmActivated");
            alarmSystemDeviceModel.PanicAlarmByIndoorSirenActive = XmlInterpreter.GetCustomTypeValue<bool>("PanicAlarmByIndoorSirenActive");
            alarmSystemDeviceModel.PanicAlarmByOutdoorSirenActive = XmlInterpreter.GetCustomTypeValue<bool>("PanicAlarmByOutdoorSirenActive");
            alarmSystemDeviceModel.AlarmForwardingActivated = XmlInterpreter.GetCustomTypeValue<bool>("AlarmForwardingActivated");
            alarmSystemDeviceModel.AlarmForwardingOnlyAtKeypads = XmlInterpreter.GetCustomTypeValue<bool>("AlarmForwardingOnlyAtKeypads");
            // The four codes are read as raw node values, so the model receives whatever string
            // the node holds.
            alarmSystemDeviceModel.FireAlarmPinCode = XmlInterpreter.GetNodeValue("FireAlarmCode");
            alarmSystemDeviceModel.PanicAlarmPinCode = XmlInterpreter.GetNodeValue("PanicAlarmCode");
            alarmSystemDeviceModel.MedicalAlarmPinCode = XmlInterpreter.GetNodeValue("MedicalAlarmCode");
            alarmSystemDeviceModel.VitalAlarmPinCode = XmlInterpreter.GetNodeValue("VitalAlarmCode");
            // Each of the three vital time slots has a start and an end value.
            // NumberOfVitalEntriesTimeSlots is read separately and is not checked against these
            // values here.
            alarmSystemDeviceModel.FirstVitalStartTime = XmlInterpreter.GetCustomTypeValue<DateTime>("FirstVitalStartTime");
            alarmSystemDeviceModel.FirstVitalEndTime = XmlInterpreter.GetCustomTypeValue<DateTime>("FirstVitalEndTime");
            alarmSystemDeviceModel.SecondVitalStartTime = XmlInterpreter.GetCustomTypeValue<DateTime>("SecondVitalStartTime");
            alarmSystemDeviceModel.SecondVitalEndTime = XmlInterpreter.GetCustomTypeValue<DateTime>("SecondVitalEndTime");
            alarmSystemDeviceModel.ThirdVitalStartTime = XmlInterpreter.GetCustomTypeValue<DateTime>("ThirdVitalStartTime");
            alarmSystemDeviceModel.ThirdVitalEndTime = XmlInterpreter.GetCustomTypeValue<DateTime>("ThirdVitalEndTime");
            alarmSystemDeviceModel.NumberOfVitalEntriesTimeSlots = XmlInterpreter.GetCustomTypeValue<int>("NumberOfVitalEntriesTimeSlots");

            // A new GsmConfiguration is created on every parse and assigned as a whole, replacing
            // any earlier instance rather than updating it in place.
            var gsmConfiguration = new GsmConfiguration();
            gsmConfiguration.AutomaticConfiguration = XmlInterpreter.GetCustomTypeValue<bool>("GsmAutomaticConfiguration");
            gsmConfiguration.APN = XmlInterpreter.GetNodeValue("GsmAPN");
            gsmConfiguration.DataEnable = XmlInterpreter.GetCustomTypeValue<bool>("GsmDataEnable");
            gsmConfiguration.ProxyIp = XmlInterpreter.GetNodeValue("GsmProxyIp");
            // The proxy and module ports are kept as strings, not parsed to numbers.
            gsmConfiguration.ProxyPort = XmlInterpreter.GetNodeValue("GsmProxyPort");
            gsmConfiguration.UserName = XmlInterpreter.GetNodeValue("GsmUserName");
            gsmConfiguration.Password = XmlInterpreter.GetNodeValue("GsmPassword");
            gsmConfiguration.ServerIp = XmlInterpreter.GetNodeValue("GsmServerIp");
            gsmConfiguration.MCC = XmlInterpreter.GetNodeValue("GsmMCC");
            gsmConfiguration.MNC = XmlInterpreter.GetNodeValue("GsmMNC");
            // The APN protocol is the only GSM setting read as a typed value, namely the
            // ApnProtocol type.
            gsmConfiguration.CurrentApnProtocol = XmlInterpreter.GetCustomTypeValue<ApnProtocol>("GsmAPNProtocol");
            gsmConfiguration.GsmModuleIp = XmlInterpreter.GetNodeValue("GsmModuleIp");
            gsmConfiguration.GsmModulePort = XmlInterpreter.GetNodeValue("GsmModulePort");
            // The configuration is assigned only after all of its fields are set, so the model
            // never holds a half-filled GsmConfiguration from this method.
            alarmSystemDeviceModel.GsmConfiguration = gsmConfiguration;

            alarmSystemDeviceModel.HardwareId = XmlInterpreter.GetNodeValue("HardwareId");
            // The base parser runs last, after every alarm property has been assigned.
            base.InternalParse(alarmSystemDeviceModel);
        }

        /// <summary>
        /// Raises a change notification for each property that InternalParse assigns: all 26 of
        /// them, with GsmConfiguration counted as one entry. A property added to parsing needs a
        /// matching line here.
        /// </summary>
        protected override void UpdateProperties(IServiceObject serviceObject)
        {
            // Unlike the other overrides, this cast is not checked. A serviceObject that is not an
            // IAlarmSystemDeviceModel leaves model null, and the first NotifyProperty call fails.
            var model = serviceObject as IAlarmSystemDeviceModel;

            model.NotifyProperty(() => model.HardwareId);
            // GsmConfiguration is notified as a single property, because InternalParse replaces
            // the whole object instead of changing its members.
            model.NotifyProperty(() => model.GsmConfiguration);
            model.NotifyProperty(() => model.AlertingInDoorSireneAcousticSignalDuration);
            model.NotifyProperty(() => model.AlertingInDoorSireneIsAwayArmed);
            model.NotifyProperty(() => model.AlertingOutDoorSireneAcousticSignalDuration);
            model.NotifyProperty(() => model.AlertingOutDoorSireneOpticalConfirmation);
            model.NotifyProperty(() => model.AlertingOutDoorSireneOpticalSignalDuration);
            model.NotifyProperty(() => model.FireAlarmActivated);
            model.NotifyProperty(() => model.PanicAlarmActivated);
            model.NotifyProperty(() => model.MedicalAlarmActivated);
            model.NotifyProperty(() => model.VitalAlarmActivated);
            model.NotifyProperty(() => model.FireAlarmPinCode);
            model.NotifyProperty(() => model.PanicAlarmPinCode);
            model.NotifyProperty(() => model.MedicalAlarmPinCode);
            model.NotifyProperty(() => model.VitalAlarmPinCode);
            model.NotifyProperty(() => model.FirstVitalStartTime);
            model.NotifyProperty(() => model.FirstVitalEndTime);
            model.NotifyProperty(() => model.SecondVitalStartTime);
            model.NotifyProperty(() => model.SecondVitalEndTime);
            model.NotifyProperty(() => model.ThirdVitalStartTime);
            model.NotifyProperty(() => model.ThirdVitalEndTime);
            model.NotifyProperty(() => model.AlarmForwardingActivated);
            model.NotifyProperty(() => model.AlarmForwardingOnlyAtKeypads);
            model.NotifyProperty(() => model.PanicAlarmByIndoorSirenActive);
            model.NotifyProperty(() => model.PanicAlarmByOutdoorSirenActive);
            model.NotifyProperty(() => model.NumberOfVitalEntriesTimeSlots);

            // The base notifications follow those for the alarm-specific properties.
            base.UpdateProperties(serviceObject);
        }
    }
}
