/*
 * Kinds of remote alarm target, two GSM kinds and four CMS kinds, numbered implicitly from
 * GsmVoice = 0 to CmsNoAlternative = 5. Every member carries an icon key and a localizable name
 * from the shared resources.
 */
using Selsatia.Sollemex.Universal.Attributes;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider.Types
{
    public enum RemoteAlarmTargetType
    {
        /// <summary>
        /// Attribute arguments use nameof, so a renamed or removed resource key is caught at
        /// compile time instead of failing lookups at run time.
        /// </summary>
        [IconResource(nameof(ResourceKeys.SelsatiaIconMediaVoiceNotify))]
        [LocalizableDescription(nameof(Selsatia.Sollemex.Resources.Resources.AlarmSystemRuleTargetVoiceName), typeof(Selsatia.Sollemex.Resources.Resources))]
        GsmVoice,

        [IconResource(nameof(ResourceKeys.SelsatiaIconMediaSMSNotify))]
        [LocalizableDescription(nameof(Selsatia.Sollemex.Resources.Resources.AlarmSystemRuleTargetSmsName), typeof(Selsatia.Sollemex.Resources.Resources))]
        GsmSms,

        [IconResource(nameof(ResourceKeys.SelsatiaIconMediaIPNotify))]
        [LocalizableDescription(nameof(Selsatia.Sollemex.Resources.Resources.AlarmSystemRuleTargetIpName), typeof(Selsatia.Sollemex.Resources.Resources))]
        CmsIp,

        /// <summary>
        /// CmsPstn and CmsGsm share one icon key, so only their descriptions differ.
        /// </summary>
        [IconResource(nameof(ResourceKeys.SelsatiaIconMediaOutgoingCall))]
        [LocalizableDescription(nameof(Selsatia.Sollemex.Resources.Resources.AlarmSystemRuleTargetPstnName), typeof(Selsatia.Sollemex.Resources.Resources))]
        CmsPstn,

        [IconResource(nameof(ResourceKeys.SelsatiaIconMediaOutgoingCall))]
        [LocalizableDescription(nameof(Selsatia.Sollemex.Resources.Resources.AlarmSystemRuleTargetGsmName), typeof(Selsatia.Sollemex.Resources.Resources))]
        CmsGsm,

        [IconResource(nameof(ResourceKeys.SelsatiaIconTodo))]
        [LocalizableDescription(nameof(Selsatia.Sollemex.Resources.Resources.AlarmSystemRuleTargetNoAlternativeName), typeof(Selsatia.Sollemex.Resources.Resources))]
        CmsNoAlternative
    }
}
