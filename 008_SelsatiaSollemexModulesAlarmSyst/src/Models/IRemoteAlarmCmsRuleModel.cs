/*
 * Adds an account number, held as a string, to the shared remote alarm rule contract.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    public interface IRemoteAlarmCmsRuleModel : IRemoteAlarmRuleModelBase
    {
        string AccountNumber { get; set; }
    }
}
