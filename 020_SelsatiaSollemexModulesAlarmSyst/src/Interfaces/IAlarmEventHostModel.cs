/*
 * Contract for a model with one settable event selection that reports property changes.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using System.ComponentModel;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IAlarmEventHostModel : INotifyPropertyChanged
    {
        IDeferredEventingObservableCollection<string> SelectedEvents { get; set; }
    }
}
