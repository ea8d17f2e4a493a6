/*
 * Converts alarm-system sub-device XML into an AlarmSystemSubDeviceModel and back, on top of the
 * shared SubDeviceModelParser. CanExecute decides whether content belongs to this parser. Create
 * builds a model and hands it, with the feed item, to the base Parse. InternalParse overrides the
 * base parse step: it reads alarm, vital time-slot, GSM and system settings into the model, then
 * calls the base implementation. Serialize works the other way: it starts from the base output and
 * writes the alarm node names that InternalParse reads. GetXmlTemplate supplies the embedded
 * template XML.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser
{
	using System;
	using System.Xml.Linq;

	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.Device;
	using Selsatia.Sollemex.Core.Contracts.Parameter;
	using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
	using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
	using Selsatia.Sollemex.Modules.AlarmSystem.Model;
	using Selsatia.Sollemex.NotTranslatedResources;

	using SpecializedXmlTemplates = Selsatia.Sollemex.NotTranslatedResources.SpecializedXmlTemplates;

	public class AlarmSystemSubDeviceModelParser : SubDeviceModelParser
	{
		/// <summary>
		/// The base class receives this factory as well, but a copy is kept here because Create
		/// needs it to construct the model.
		/// </summary>
		private readonly Func<IParameterSetsModel> parameterSetsCreator;

		public AlarmSystemSubDeviceModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator, Func<string, IParameterModelsParser> parameterModelsParser, Func<IParameterSetsModel> parameterSetsCreator, ISlotDefinitionsModelParser slotDefinitionsModelParser)
			: base(xmlInterpreterCreator, xmlGenerator, parameterModelsParser, parameterSetsCreator, slotDefinitionsModelParser)
		{
		    this.parameterSetsCreator = parameterSetsCreator;
		}

		/// <summary>
		/// Claims the content only when it has an ApplicationTypes node and its SystemType is
		/// Alarm; content without that node is left for other parsers.
		/// </summary>
		public override bool CanExecute(XElement content)
		{
			IXmlInterpreter xmlInterpreter = this.CreateXmlInterpreter(content);
			if (xmlInterpreter.HasNode("ApplicationTypes"))
			{
				return xmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType").Equals(SystemTypeEnum.Alarm);
			}

			return false;
		}

		/// <summary>
		/// The model is built from the feed item's Id and the stored factory before parsing. Parse
		/// fills this existing object, and the same instance is returned.
		/// </summary>
		public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
		{
			var alarmSystemSubDeviceModel = new AlarmSystemSubDeviceModel(syndicationItem.Id, this.parameterSetsCreator);
			this.Parse(alarmSystemSubDeviceModel, syndicationItem);
			return alarmSystemSubDeviceModel;
		}

		public override XNode Serialize(IServiceObject model)
		{

			// Any object that is not an IAlarmSystemSubDeviceModel, null included, ends here with
			// an ArgumentNullException naming model.
			if (!(model is IAlarmSystemSubDeviceModel alarmModel))
			{
				throw new ArgumentNullException("model");
			}
			// The element serialized by the base class is the starting point. The alarm-specific
			// values below are written onto it through an interpreter built over that element.
			var destContent = base.Serialize(model) as XElement;

			var xmlInterpreter = this.CreateXmlInterpreter(destContent);

			// Every GSM line dereferences alarmModel.GsmConfiguration, so it must be set before
			// serializing. Enum values go through SetCustomTypeNode, booleans through
			// SetGenericNode, and text values through SetNode.
			xmlInterpreter.SetGenericNode("GsmAutomaticConfiguration", alarmModel.GsmConfiguration.AutomaticConfiguration);
			xmlInterpreter.SetCustomTypeNode("GsmAPNProtocol", alarmModel.GsmConfiguration.CurrentApnProtocol);
			xmlInterpreter.SetGenericNode("GsmDataEnable", alarmModel.GsmConfiguration.DataEnable);
			xmlInterpreter.SetGenericNode("GsmSmsEnable", alarmModel.GsmConfiguration.SMSEnable);
			xmlInterpreter.SetGenericNode("GsmVoiceEnable", alarmModel.GsmConfiguration.VoiceEnable);
			xmlInterpreter.SetNode("GsmAPN", alarmModel.GsmConfiguration.APN);
			xmlInterpreter.SetNode("GsmProxyIp", alarmModel.GsmConfiguration.ProxyIp);
			xmlInterpreter.SetNode("GsmProxyPort", alarmModel.GsmConfiguration.ProxyPort);
			xmlInterpreter.SetNode("GsmUserName", alarmModel.GsmConfiguration.UserName);
			xmlInterpreter.SetNode("GsmPassword", alarmModel.GsmConfiguration.Password);
			xmlInterpreter.SetNode("GsmServerIp", alarmModel.GsmConfiguration.ServerIp);
			xmlInterpreter.SetNode("GsmMCC", alarmModel.GsmConfiguration.MCC);
			xmlInterpreter.SetNode("GsmMNC", alarmModel.GsmConfiguration.MNC);
			xmlInterpreter.SetNode("GsmModuleIp", alarmModel.GsmConfiguration.GsmModuleIp);
			xmlInterpreter.SetNode("GsmModulePort", alarmModel.GsmConfiguration.GsmModulePort);
			xmlInterpreter.SetNode("GsmSimPin", alarmModel.GsmConfiguration.GsmSimPin);

			// Some node names differ from the property names: FwdToOtherSALoudnessType holds
			// FwdToOtherSaLoudnessType, FireAlarmCode holds FireAlarmPinCode, Bypass holds
			// BypassActive, and IsTimeDisplayFormat24 holds TimeDisplayFormat. A renamed property
			// must keep its node string, or InternalParse will no longer find it.
			xmlInterpreter.SetGenericNode("AlertingOutDoorSireneAcousticSignalDuration", alarmModel.AlertingOutDoorSireneAcousticSignalDuration);
			xmlInterpreter.SetGenericNode("AlertingOutDoorSireneOpticalSignalDuration", alarmModel.AlertingOutDoorSireneOpticalSignalDuration);
			xmlInterpreter.SetGenericNode("AlertingOutDoorSireneOpticalConfirmation", alarmModel.AlertingOutDoorSireneOpticalConfirmation);
			xmlInterpreter.SetGenericNode("AlertingInDoorSireneAcousticSignalDuration", alarmModel.AlertingInDoorSireneAcousticSignalDuration);
			xmlInterpreter.SetGenericNode("AlertingInDoorSireneIsAwayArmed", alarmModel.AlertingInDoorSireneIsAwayArmed);
			xmlInterpreter.SetGenericNode("AlertingInDoorSireneIsUsedForPreAlarm", alarmModel.AlertingInDoorSireneIsUsedForPreAlarm);
			xmlInterpreter.SetCustomTypeNode("FwdToOtherSALoudnessType", alarmModel.FwdToOtherSaLoudnessType);
			xmlInterpreter.SetGenericNode("FireAlarmActivated", alarmModel.FireAlarmActivated);
			xmlInterpreter.SetGenericNode("PanicAlarmActivated", alarmModel.PanicAlarmActivated);
			xmlInterpreter.SetGenericNode("MedicalAlarmActivated", alarmModel.MedicalAlarmActivated);
			xmlInterpreter.SetGenericNode("VitalAlarmActivated", alarmModel.VitalAlarmActivated);
			xmlInterpreter.SetGenericNode("FireAlarmCode", alarmModel.FireAlarmPinCode);
			xmlInterpreter.SetGenericNode("PanicAlarmCode", alarmModel.PanicAlarmPinCode);
			xmlInterpreter.SetGenericNode("MedicalAlarmCode", alarmModel.MedicalAlarmPinCode);
			xmlInterpreter.SetGenericNode("VitalAlarmCode", alarmModel.VitalAlarmPinCode);
			// The three vital windows are written as start and end pairs.
			// NumberOfVitalEntriesTimeSlots is written separately and is not derived from them.
			xmlInterpreter.SetGenericNode("FirstVitalStartTime", alarmModel.FirstVitalStartTime);
			xmlInterpreter.SetGenericNode("FirstVitalEndTime", alarmModel.FirstVitalEndTime);
			xmlInterpreter.SetGenericNode("SecondVitalStartTime", alarmModel.SecondVitalStartTime);
			xmlInterpreter.SetGenericNode("SecondVitalEndTime", alarmModel.SecondVitalEndTime);
			xmlInterpreter.SetGenericNode("ThirdVitalStartTime", alarmModel.ThirdVitalStartTime);
			xmlInterpreter.SetGenericNode("ThirdVitalEndTime", alarmModel.ThirdVitalEndTime);
			xmlInterpreter.SetGenericNode("NumberOfVitalEntriesTimeSlots", alarmModel.NumberOfVitalEntriesTimeSlots);
			xmlInterpreter.SetGenericNode("PanicAlarmByIndoorSirenActive", alarmModel.PanicAlarmByIndoorSirenActive);
			xmlInterpreter.SetGenericNode("PanicAlarmByOutdoorSirenActive", alarmModel.PanicAlarmByOutdoorSirenActive);
			xmlInterpreter.SetNode("HardwareId", alarmModel.HardwareId);
			xmlInterpreter.SetGenericNode("Bypass", alarmModel.BypassActive);
			xmlInterpreter.SetGenericNode("UseKnx", alarmModel.UseKnx);
			xmlInterpreter.SetGenericNode("VdsConformity", alarmModel.VdsConformity);
			// Despite its name, IsTimeDisplayFormat24 stores a TimeFormatType enum value, written
			// as a custom type so that the GetCustomTypeValue<TimeFormatType> read in
			// InternalParse matches it.
			xmlInterpreter.SetCustomTypeNode("IsTimeDisplayFormat24", alarmModel.TimeDisplayFormat);
			xmlInterpreter.SetCustomTypeNode("DateDisplayFormat", alarmModel.DateDisplayFormat);
			xmlInterpreter.SetGenericNode("ManualTimeSettingAtKeypad", alarmModel.ManualTimeSettingAtKeypad);
			xmlInterpreter.SetNode("ServiceInfoCompanyName", alarmModel.CompanyName);
			xmlInterpreter.SetNode("ServiceInfoTelephoneNumber", alarmModel.TelephoneNumber);
			xmlInterpreter.SetNode("PstnExternalCallPrefix", alarmModel.ExternalCallPrefix);
			xmlInterpreter.SetGenericNode("ActivateGsm", alarmModel.ActivateGsm);
			xmlInterpreter.SetGenericNode("ActivatePstn", alarmModel.ActivatePstn);
			xmlInterpreter.SetGenericNode("ActivateEth", alarmModel.ActivateEth);
			xmlInterpreter.SetNode("SystemLanguage", alarmModel.SystemLanguage);
			xmlInterpreter.SetGenericNode("UseRFFrequenceHopping", alarmModel.UseRFFrequenceHopping);

			// The result is the interpreter's XmlFile, not destContent, so the serialized output
			// is whatever element the interpreter holds after all the writes.
			return xmlInterpreter.XmlFile;
		}

		public override XElement GetXmlTemplate()
		{
			// Each call parses a new element from the template string, so a caller can change the
			// result without affecting later calls.
			return XElement.Parse(SpecializedXmlTemplates.AlarmSystemDeviceTemplate);
		}

		/// <summary>
		/// Assigns every alarm-specific property first and calls the base implementation only at
		/// the end. If the base step sets any of the same properties, its values are the ones that
		/// remain.
		/// </summary>
		protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
		{
			// As in Serialize, any other object, or null, raises an ArgumentNullException, here
			// naming serviceObject.
			if (!(serviceObject is IAlarmSystemSubDeviceModel model))
			{
				throw new ArgumentNullException("serviceObject");
			}

			// Typed settings are read with GetCustomTypeValue and their target type (int, bool,
			// TimeSpan or an enum). Text settings are read with GetNodeValue. Each line reads the
			// node with the same name that Serialize writes.
			model.AlertingOutDoorSireneAcousticSignalDuration = xmlInterpreter.GetCustomTypeValue<int>("AlertingOutDoorSireneAcousticSignalDuration");
			model.AlertingOutDoorSireneOpticalSignalDuration = xmlInterpreter.GetCustomTypeValue<int>("AlertingOutDoorSireneOpticalSignalDuration");
			model.AlertingOutDoorSireneOpticalConfirmation = xmlInterpreter.GetCustomTypeValue<bool>("AlertingOutDoorSireneOpticalConfirmation");
			model.AlertingInDoorSireneAcousticSignalDuration = xmlInterpreter.GetCustomTypeValue<int>("AlertingInDoorSireneAcousticSignalDuration");
			model.AlertingInDoorSireneIsAwayArmed = xmlInterpreter.GetCustomTypeValue<bool>("AlertingInDoorSireneIsAwayArmed");
			model.AlertingInDoorSireneIsUsedForPreAlarm = xmlInterpreter.GetCustomTypeValue<bool>("AlertingInDoorSireneIsUsedForPreAlarm");
			model.FireAlarmActivated = xmlInterpreter.GetCustomTypeValue<bool>("FireAlarmActivated");
			model.PanicAlarmActivated = xmlInterpreter.GetCustomTypeValue<bool>("PanicAlarmActivated");
			model.MedicalAlarmActivated = xmlInterpreter.GetCustomTypeValue<bool>("MedicalAlarmActivated");
			model.VitalAlarmActivated = xmlInterpreter.GetCustomTypeValue<bool>("VitalAlarmActivated");
			model.PanicAlarmByIndoorSirenActive = xmlInterpreter.GetCustomTypeValue<bool>("PanicAlarmByIndoorSirenActive");
			model.PanicAlarmByOutdoorSirenActive = xmlInterpreter.GetCustomTypeValue<bool>("PanicAlarmByOutdoorSirenActive");
			model.FwdToOtherSaLoudnessType = xmlInterpreter.GetCustomTypeValue<TypeEventForwardingLoudnessType>("FwdToOtherSALoudnessType");
			// The pin codes are kept as raw node text, not converted to numbers, so leading zeros
			// or other characters stay as they are in the XML.
			model.FireAlarmPinCode = xmlInterpreter.GetNodeValue("FireAlarmCode");
			model.PanicAlarmPinCode = xmlInterpreter.GetNodeValue("PanicAlarmCode");
			model.MedicalAlarmPinCode = xmlInterpreter.GetNodeValue("MedicalAlarmCode");
			model.VitalAlarmPinCode = xmlInterpreter.GetNodeValue("VitalAlarmCode");
			// Each vital window is read as a pair of TimeSpans. No check is made here that a start
			// comes before its end or that NumberOfVitalEntriesTimeSlots matches the number of
			// windows in use.
			model.FirstVitalStartTime = xmlInterpreter.GetCustomTypeValue<TimeSpan>("FirstVitalStartTime");
			model.FirstVitalEndTime = xmlInterpreter.GetCustomTypeValue<TimeSpan>("FirstVitalEndTime");
			model.SecondVitalStartTime = xmlInterpreter.GetCustomTypeValue<TimeSpan>("SecondVitalStartTime");
			model.SecondVitalEndTime = xmlInterpreter.GetCustomTypeValue<TimeSpan>("SecondVitalEndTime");
			model.ThirdVitalStartTime = xmlInterpreter.GetCustomTypeValue<TimeSpan>("ThirdVitalStartTime");
			model.ThirdVitalEndTime = xmlInterpreter.GetCustomTypeValue<TimeSpan>("ThirdVitalEndTime");
			model.NumberOfVitalEntriesTimeSlots = xmlInterpreter.GetCustomTypeValue<int>("NumberOfVitalEntriesTimeSlots");

			// A new GsmConfiguration is filled completely and then assigned in one step. The
			// model's previous GSM object is replaced, not updated, so no GSM field keeps an older
			// value.
			var gsmConfiguration = new GsmConfiguration();
			gsmConfiguration.AutomaticConfiguration = xmlInterpreter.GetCustomTypeValue<bool>("GsmAutomaticConfiguration");
			gsmConfiguration.APN = xmlInterpreter.GetNodeValue("GsmAPN");
			gsmConfiguration.DataEnable = xmlInterpreter.GetCustomTypeValue<bool>("GsmDataEnable");
			gsmConfiguration.SMSEnable = xmlInterpreter.GetCustomTypeValue<bool>("GsmSmsEnable");
			gsmConfiguration.VoiceEnable = xmlInterpreter.GetCustomTypeValue<bool>("GsmVoiceEnable");
			gsmConfiguration.ProxyIp = xmlInterpreter.GetNodeValue("GsmProxyIp");
			gsmConfiguration.ProxyPort = xmlInterpreter.GetNodeValue("GsmProxyPort");
			gsmConfiguration.UserName = xmlInterpreter.GetNodeValue("GsmUserName");
			gsmConfiguration.Password = xmlInterpreter.GetNodeValue("GsmPassword");
			gsmConfiguration.ServerIp = xmlInterpreter.GetNodeValue("GsmServerIp");
			gsmConfiguration.MCC = xmlInterpreter.GetNodeValue("GsmMCC");
			gsmConfiguration.MNC = xmlInterpreter.GetNodeValue("GsmMNC");
			// The APN protocol is the only enum in the GSM block. It is read as ApnProtocol,
			// matching the SetCustomTypeNode call that Serialize makes for GsmAPNProtocol.
			gsmConfiguration.CurrentApnProtocol = xmlInterpreter.GetCustomTypeValue<ApnProtocol>("GsmAPNProtocol");
			gsmConfiguration.GsmModuleIp = xmlInterpreter.GetNodeValue("GsmModuleIp");
			gsmConfiguration.GsmModulePort = xmlInterpreter.GetNodeValue("GsmModulePort");
			gsmConfiguration.GsmSimPin = xmlInterpreter.GetNodeValue("GsmSimPin");

			model.GsmConfiguration = gsmConfiguration;

			model.HardwareId = xmlInterpreter.GetNodeValue("HardwareId");

			model.BypassActive = xmlInterpreter.GetCustomTypeValue<bool>("Bypass");
			model.UseKnx = xmlInterpreter.GetCustomTypeValue<bool>("UseKnx");
			model.VdsConformity = xmlInterpreter.GetCustomTypeValue<bool>("VdsConformity");
			// The node named IsTimeDisplayFormat24 is read as a TimeFormatType enum, not as a
			// bool, the same way Serialize writes it.
			model.TimeDisplayFormat = xmlInterpreter.GetCustomTypeValue<TimeFormatType>("IsTimeDisplayFormat24");
			model.DateDisplayFormat = xmlInterpreter.GetCustomTypeValue<DateFormatType>("DateDisplayFormat");
			model.ManualTimeSettingAtKeypad = xmlInterpreter.GetCustomTypeValue<bool>("ManualTimeSettingAtKeypad");
			model.CompanyName = xmlInterpreter.GetNodeValue("ServiceInfoCompanyName");
			model.TelephoneNumber = xmlInterpreter.GetNodeValue("ServiceInfoTelephoneNumber");
			model.ExternalCallPrefix = xmlInterpreter.GetNodeValue("PstnExternalCallPrefix");

			// The three connection switches are read in the order Gsm, Eth, Pstn. Each is an
			// independent bool, so several can be true at once.
			model.ActivateGsm = xmlInterpreter.GetCustomTypeValue<bool>("ActivateGsm");
			model.ActivateEth = xmlInterpreter.GetCustomTypeValue<bool>("ActivateEth");
			model.ActivatePstn = xmlInterpreter.GetCustomTypeValue<bool>("ActivatePstn");
			model.SystemLanguage = xmlInterpreter.GetNodeValue("SystemLanguage");
			model.UseRFFrequenceHopping = xmlInterpreter.GetCustomTypeValue<bool>("UseRFFrequenceHopping");

            // The base call gets the cast model. Because it runs last, the base class sees all of
            // the alarm values that were set above.
            base.InternalParse(xmlInterpreter, model);
		}
	}
}
