/*
 * View model for one security area in a list, validated through INotifyDataErrorInfo and wrapping
 * ISecurityAreaModel. It exposes editable settings, with the pre-alarm duration and delay kept as
 * strings, and commands for update, rename, alarm event and logical name. Of its two detail view
 * refreshes, one also saves.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.ComponentModel;
    using System.Windows.Input;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    public interface ISecurityAreaViewModel : INotifyDataErrorInfo, IListItemViewModel
    {
        ISecurityAreaModel Model { get; }
        ICommand UpdateCommand { get; }
        ICommand RenameCommand { get; }
        ICommand SaveAlarmEvent { get; }
        string Name { get; set; }
        bool StayArmed { get; set; }
        string PreAlarmDuration { get; set; }
        bool Inevitability { get; set; }
        string Delay { get; set; }
        bool ExternalDetectors { get; set; }
        void UpdateAndSaveDetailView();
        ICommand SaveLogicalNameCommand { get; }
        void UpdateDetailView();
    }
}
