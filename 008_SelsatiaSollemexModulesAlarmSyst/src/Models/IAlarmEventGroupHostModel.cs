/*
 * Host model holding four replaceable deferred-eventing collections of event strings. They are the
 * selected events plus separate groups for arm away, arm to stay and disarm.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using ConfigurationServiceClient.Contracts.DeferredEventing;

    public interface IAlarmEventGroupHostModel
    {
        IDeferredEventingObservableCollection<string> SelectedEvents { get; set; }

        IDeferredEventingObservableCollection<string> ArmAwayEvents { get; set; }

        IDeferredEventingObservableCollection<string> ArmToStayEvents { get; set; }

        IDeferredEventingObservableCollection<string> DisarmEvents { get; set; }
    }
}
