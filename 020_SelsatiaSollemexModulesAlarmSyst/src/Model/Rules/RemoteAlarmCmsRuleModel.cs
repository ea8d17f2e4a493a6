/*
 * Extends the custom remote alarm rule with an account number; id handling, events and the rest
 * come unchanged from the base rule.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules
{
    public class RemoteAlarmCmsRuleModel : RemoteAlarmCustomRuleModel, IRemoteAlarmCmsRuleModel
    {
        public RemoteAlarmCmsRuleModel(IIdObject idObject)
            : base(idObject)
        {
        }

        public string AccountNumber { get; set; }
    }
}
