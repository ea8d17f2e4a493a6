/*
 * Contract for a model that keeps alarm event identifiers in four separate settable string
 * collections: the current selection, plus one collection each for arm away, arm to stay and
 * disarm events.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IAlarmEventGroupHostModel
    {
        IDeferredEventingObservableCollection<string> SelectedEvents { get; set; }
        IDeferredEventingObservableCollection<string> ArmAwayEvents { get; set; }
        IDeferredEventingObservableCollection<string> ArmToStayEvents { get; set; }
        IDeferredEventingObservableCollection<string> DisarmEvents { get; set; }
    }
}
