/*
 * Same shape as the camera variant, except that the channel type is
 * IMotionDetectorWirelessChannelModel. It joins both sidebar bases and adds a command that saves
 * the stay-armed setting.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
    using System.Windows.Input;

    public interface IMotionDetectorWirelessComponentSidebarViewModel : IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IMotionDetectorWirelessChannelModel>, IAlarmComponentDetectorSidebarViewModelBase
    {
        ICommand SaveStayArmedCommand { get; }
    }
}
