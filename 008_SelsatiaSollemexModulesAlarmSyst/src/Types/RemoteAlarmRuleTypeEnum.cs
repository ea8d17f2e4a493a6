using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types
{
    /// <summary>
    /// Beschreibt den Typ des Remote Alarm Rules. 
    /// Benutzerdefiniert oder CMS
    /// </summary>
    public enum RemoteAlarmRuleTypeEnum
    {
        /// <summary>
        /// Benutzerdefiniert
        /// </summary>
        [LocalizableDescription("AlarmSystemRuleTargetSmsName", typeof(Resources.Resources))]
        Custom,

        /// <summary>
        /// CMS
        /// </summary>
        [LocalizableDescription("AlarmSystemRuleTargetSmsName", typeof(Resources.Resources))]
        Cms
    }
}
