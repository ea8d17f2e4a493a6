/*
 * Enumerates the media that a remote alarm target's TargetType can hold, pairing each member with
 * a localized description key and an icon resource name. Two members carry a Gsm prefix and four a
 * Cms prefix; CmsNoAlternative uses a blocker icon rather than a medium icon.
 */
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    /// <summary>
    /// Values are implicit, GsmVoice at 0 through CmsNoAlternative at 5, so inserting or reordering
    /// members anywhere but the end renumbers every member after the change.
    /// </summary>
    public enum RemoteAlarmTargetType
    {
        /// <summary>
        /// Sprache - GSM
        /// </summary>
        [LocalizableDescription("AlarmSystemRuleTargetVoiceName", typeof(Resources.Resources))]
        [IconResource("SelsatiaIconMediaVoiceNotify")]
        GsmVoice,

        /// <summary>
        /// SMS - GSM
        /// </summary>
        [LocalizableDescription("AlarmSystemRuleTargetSmsName", typeof(Resources.Resources))]
        [IconResource("SelsatiaIconMediaSMSNotify")]
        GsmSms,
        
        /// <summary>
        /// IP
        /// </summary>
        [LocalizableDescription("AlarmSystemRuleTargetIpName", typeof(Resources.Resources))]
        [IconResource("SelsatiaIconMediaIPNotify")]
        CmsIp,
        
        /// <summary>
        /// Telefon - PSTN
        /// </summary>
        [LocalizableDescription("AlarmSystemRuleTargetPstnName", typeof(Resources.Resources))]
        [IconResource("SelsatiaIconMediaPhoneNotify")]
        CmsPstn,
        
        /// <summary>
        /// Mobil - GSM
        /// </summary>
        [LocalizableDescription("AlarmSystemRuleTargetGsmName", typeof(Resources.Resources))]
        [IconResource("SelsatiaIconMediaMobileNotify")]
        CmsGsm,

        /// <summary>
        /// Keine Alternative - Nein
        /// </summary>
        [LocalizableDescription("AlarmSystemRuleTargetNoAlternativeName", typeof(Resources.Resources))]
        [IconResource("SelsatiaIconGeneralBlocker")]
        CmsNoAlternative
    }
}
