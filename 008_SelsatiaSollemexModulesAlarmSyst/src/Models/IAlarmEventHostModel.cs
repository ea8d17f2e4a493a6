/*
 * Change-notifying host with one replaceable deferred-eventing collection of selected event
 * strings.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    using System.ComponentModel;
    using ConfigurationServiceClient.Contracts.DeferredEventing;

    public interface IAlarmEventHostModel: INotifyPropertyChanged
    {
        IDeferredEventingObservableCollection<string> SelectedEvents { get; set; }
    }
}
