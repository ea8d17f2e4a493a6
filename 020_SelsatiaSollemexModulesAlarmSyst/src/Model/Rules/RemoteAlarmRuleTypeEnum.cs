/*
 * Kinds of remote alarm rule, custom or CMS; Custom is 0 and thus the default. Each member carries
 * a localizable description resource.
 */
using Selsatia.Sollemex.Universal.Attributes;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules
{
    public enum RemoteAlarmRuleTypeEnum
    {
        [LocalizableDescription(nameof(Selsatia.Sollemex.Resources.Resources.AlarmSystemRuleTargetSmsName), typeof(Selsatia.Sollemex.Resources.Resources))]
        Custom,

        [LocalizableDescription(nameof(Selsatia.Sollemex.Resources.Resources.AlarmSystemRuleTargetSmsName), typeof(Selsatia.Sollemex.Resources.Resources))]
        Cms
    }
}
