/*
 * Sidebar view model for wireless glass-break detector components. It joins the generic alarm
 * component sidebar for its channel model with detector members and a stay-armed save command.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.Windows.Input;
    using Contracts;
    using Contracts.Models;
    using Core.Contracts.Components;

    public interface IGlassBreakDetectorWirelessComponentSidebarViewModel : IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IGlassBreakDetectorWirelessChannelModel>,
                                                                            IAlarmComponentDetectorSidebarViewModelBase
    {
        ICommand SaveStayArmedCommand { get; }
    }
}
