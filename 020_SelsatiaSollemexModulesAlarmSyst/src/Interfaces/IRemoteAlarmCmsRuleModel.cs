/*
 * CMS rule contract: a remote alarm rule plus its account number.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IRemoteAlarmCmsRuleModel : IRemoteAlarmRuleModelBase
    {
        string AccountNumber { get; set; }
    }
}
