/*
 * Sidebar view model for wireless keypads whose channels are IKeypadWirelessChannelModel. It adds
 * a read-only door module flag and a command that saves the door module mode.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.Windows.Input;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    public interface IKeypadWirelessComponentSidebarViewModel : IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IKeypadWirelessChannelModel>
    {
        bool DoorModuleEnabled { get; }
        ICommand SaveDoorModuleModeCommand { get; }
    }
}
