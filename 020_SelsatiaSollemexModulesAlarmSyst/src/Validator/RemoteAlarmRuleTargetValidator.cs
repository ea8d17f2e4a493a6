/*
 * Reports remote alarm rules whose targets use a transmission path that no sub-device of the alarm
 * device has enabled. ValidateInternal takes the sub-devices of the physical device that
 * GetPhysicalDeviceBy returns for system type Alarm and gathers their rules. It then runs
 * ValidateSetting once per path, passing a header, an activation predicate and the target types
 * that depend on that path. Each failure adds one message per target name that leads to the
 * connection settings. It also adds one message per offending rule and association collection that
 * leads to that rule's target selector.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Attributes;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using SubDeviceType = Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types.RemoteAlarmTargetType;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator;

public class RemoteAlarmRuleTargetValidator : ValidatorBase, IValidator
{
	private readonly ICurrentProjectProvider currentProjectProvider;
	private readonly INavigationRequestCreator navigationRequestCreator;
	private readonly IEnumAttributeReceiver enumAttributeReceiver;
	private readonly IDevicesCollectionProvider devicesCollectionProvider;
	private readonly IRemoteAlarmRuleService remoteAlarmRuleService;

	/// <summary>
	/// Explicit IValidator implementation that hands out the base class's Messages collection.
	/// </summary>
	IObservableCollection<ValidationMessage> IValidator.Messages => base.Messages;

	/// <summary>
	/// Stores the services: the device provider and rule service feed the checks, and the others
	/// build target names and navigation requests.
	/// </summary>
	public RemoteAlarmRuleTargetValidator(ICurrentProjectProvider currentProjectProvider, INavigationRequestCreator navigationRequestCreator, IEnumAttributeReceiver enumAttributeReceiver, IDevicesCollectionProvider devicesCollectionProvider, IRemoteAlarmRuleService remoteAlarmRuleService)
	{
		this.currentProjectProvider = currentProjectProvider;
		this.navigationRequestCreator = navigationRequestCreator;
		this.enumAttributeReceiver = enumAttributeReceiver;
		this.devicesCollectionProvider = devicesCollectionProvider;
		this.remoteAlarmRuleService = remoteAlarmRuleService;
	}

	protected override void ValidateInternal()
	{
		// Objekte und Regeln holen
		IList<IAlarmSystemSubDeviceModel> subDeviceModels = ReceiveSubDeviceModel();
		// Rules from every sub-device go into one flat list, so each check sees every rule
		// whichever sub-device owns it; with no sub-devices the list is empty and no check can
		// report anything.
		IList<IRemoteAlarmRuleModelBase> rules = subDeviceModels
			.SelectMany(subDevice => remoteAlarmRuleService.GetRules(subDevice))
			.ToList();

		// Prüfung Geräte kompatibel zu ggf. registrierten Regelziel-Typen
		ValidateSetting(subDeviceModels, rules,
			Sollemex.Resources.Resources.AlarmSystemRuleTargetViolationGsmHeader,
			asdm => asdm.ActivateGsm,
			SubDeviceType.CmsGsm, SubDeviceType.GsmSms);
		// The detailed GSM checks run only when HasError reports nothing after the GSM activation
		// check, so with GSM off everywhere a GsmSms rule is reported as inactive GSM rather than
		// again as SMS disabled.
		if (!HasError())
		{
			// Here GsmVoice counts as available if any sub-device enables GSM voice or activates
			// PSTN.
			ValidateSetting(subDeviceModels, rules,
				Sollemex.Resources.Resources.AlarmSystemRuleTargetViolationGsmHeader,
				asdm => asdm.GsmConfiguration.VoiceEnable || asdm.ActivatePstn,
				SubDeviceType.GsmVoice);
			ValidateSetting(subDeviceModels, rules,
				Sollemex.Resources.Resources.AlarmSystemRuleTargetViolationGsmHeader,
				asdm => asdm.GsmConfiguration.SMSEnable,
				SubDeviceType.GsmSms);
			ValidateSetting(subDeviceModels, rules,
				Sollemex.Resources.Resources.AlarmSystemRuleTargetViolationGsmHeader,
				asdm => asdm.GsmConfiguration.DataEnable,
				SubDeviceType.CmsGsm);
		}

		// Runs regardless of the GSM gate and accepts GsmVoice targets when any sub-device
		// activates GSM or PSTN.
		ValidateSetting(subDeviceModels, rules,
			Sollemex.Resources.Resources.AlarmSystemRuleTargetViolationVoiceHeader,
			asdm => asdm.ActivateGsm || asdm.ActivatePstn,
			SubDeviceType.GsmVoice);
		ValidateSetting(subDeviceModels, rules,
			Sollemex.Resources.Resources.AlarmSystemRuleTargetViolationPstnHeader,
			asdm => asdm.ActivatePstn,
			SubDeviceType.CmsPstn);
		ValidateSetting(subDeviceModels, rules,
			Sollemex.Resources.Resources.AlarmSystemRuleTargetViolationIpHeader,
			asdm => asdm.ActivateEth,
			SubDeviceType.CmsIp);
	}

	/// <summary>
	/// Picks the radio button to focus in the rule view: the primary target collection gets its own
	/// button, and any other value, including the alternative collection, falls to the alternative
	/// button.
	/// </summary>
	private static string NavigationTarget(QualifiedName qualifiedName)
	{
		return qualifiedName switch
		{
			QualifiedName.AlarmSystemRule2TargetsAssociationCollection => "radiobuttonAlarmRuleTarget",
			QualifiedName.AlarmSystemRule2AlternativeTargetsAssociationCollection or _ => "radiobuttonAlarmRuleTargetAlternative",
		};
	}

	/// <summary>
	/// Returns the alarm device's sub-devices as an array, or an empty array when no physical
	/// device of system type Alarm is found, which leaves every later check without rules.
	/// </summary>
	private IList<IAlarmSystemSubDeviceModel> ReceiveSubDeviceModel()
	{
		IPhysicalDeviceModel deviceModelOfEthSubDevice = devicesCollectionProvider.GetPhysicalDeviceBy(dm => dm.SystemType == SystemTypeEnum.Alarm);
		if (deviceModelOfEthSubDevice != null)
		{
			return devicesCollectionProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(deviceModelOfEthSubDevice).ToArray();
		}

		return Array.Empty<IAlarmSystemSubDeviceModel>();
	}
	
	/// <summary>
	/// Does nothing when at least one sub-device passes activationCheck; an empty sub-device
	/// sequence fails the check, but then rules is empty as well.
	/// </summary>
	private void ValidateSetting(IEnumerable<IAlarmSystemSubDeviceModel> subDeviceModels, IList<IRemoteAlarmRuleModelBase> rules, string header, Func<IAlarmSystemSubDeviceModel, bool> activationCheck, params SubDeviceType[] usedTypes)
	{
		// Holds target names already reported in this call, so the "target not active" message
		// appears once per name per call while rule messages repeat; three rules targeting GsmSms
		// with SMS disabled give one inactive message and three rule messages.
		HashSet<string> validTargetIds = new HashSet<string>();

		if (!subDeviceModels.Any(activationCheck))
		{
			foreach (SubDeviceType usedType in usedTypes)
			{
				// The localized description of the target type serves both as display text and as
				// the key for the once-per-name check.
				string targetName = enumAttributeReceiver.ReceiveAttributeValue<LocalizableDescriptionAttribute>(usedType);
				// Both the primary and alternative collections are searched, so a rule that uses
				// the type in both gets two rule messages, each focusing its own radio button.
				foreach (QualifiedName qualifiedName in new[] { QualifiedName.AlarmSystemRule2TargetsAssociationCollection, QualifiedName.AlarmSystemRule2AlternativeTargetsAssociationCollection })
				{
					foreach (IRemoteAlarmRuleModelBase rule in rules
						.Where(rule => remoteAlarmRuleService
							.GetAssociatedTargets(rule, qualifiedName)
							.Any(t => t.TargetType == usedType)))
					{
						if (validTargetIds.Add(targetName))
						{
							ValidationMessage moreIfValidationErrorIdetifierValidationMessage = new(header, ErrorLevel.Error, string.Format(Sollemex.Resources.Resources.AlarmSystemRuleTargetViolationTargetNotActive, targetName), CreateRemoteConnectionNavigationRequest());
							Add(moreIfValidationErrorIdetifierValidationMessage);
						}

						ValidationMessage ValidationResultValidationMessage = new(header, ErrorLevel.Error, string.Format(Sollemex.Resources.Resources.AlarmSystemRuleTargetViolationUnavailableTarget, rule.EntityName, targetName), CreateRemoteAlarmRuleNavigationRequest(rule, NavigationTarget(qualifiedName)));
						Add(ValidationResultValidationMessage);
					}
				}
			}
		}
	}

	/// <summary>
	/// Erstellt bzw. liefert die Liste der Aktionsschritte, um die fehlerhafte Einstellung Ferneinstellung korrigieren zu können.
	/// </summary>
	private IEnumerable<INavigationRequest> CreateRemoteConnectionNavigationRequest()
	{
		// The iterator builds requests lazily, so the current project id is read when the steps
		// are enumerated, not when the message is created; the route opens the project, then the
		// alarm container, then the ConfigureConnection tab.
		yield return navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", currentProjectProvider.GetCurrentProjectId());
		yield return navigationRequestCreator.CreateNavigationRequest("AlarmSystemContainer", "MiddleRegion", queryParameter: new Dictionary<string, string>
		{
			{ "context", NavigationContextTags.Alarm }
		});
		yield return navigationRequestCreator.CreateNavigationRequest("GeneralSettingsView", "MiddleRegion", queryParameter: new Dictionary<string, string>
		{
			{ "SelectedTab", "ConfigureConnection" }
		}, navigationSource: "ProjectCheck");
	}

	private IEnumerable<INavigationRequest> CreateRemoteAlarmRuleNavigationRequest(IRemoteAlarmRuleModelBase rule, string uiElementToFocus)
	{
		// Same first two steps as the connection route, then the remote alarm list selects the
		// rule by its URI and focuses the given element.
		yield return navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", currentProjectProvider.GetCurrentProjectId());
		yield return navigationRequestCreator.CreateNavigationRequest("AlarmSystemContainer", "MiddleRegion", queryParameter: new Dictionary<string, string>
		{
			{ "context", NavigationContextTags.Alarm }
		});
		yield return navigationRequestCreator.CreateNavigationRequest("RemoteAlarmListView", "MiddleRegion", queryParameter: new Dictionary<string, string>
		{
			{ "UriItemToSelect", rule.Id.UriString },
			{ "UiElementToFocus", uiElementToFocus }
		}, navigationSource: "ProjectCheck");
	}
}
