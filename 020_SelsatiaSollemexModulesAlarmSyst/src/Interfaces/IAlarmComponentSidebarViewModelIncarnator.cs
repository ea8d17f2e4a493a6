using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Universal.Interfaces.Core;

    /// <summary>
    /// Builds the sidebar view model of the alarm component the sidebar region navigates to.
    /// </summary>
    public interface IAlarmComponentSidebarViewModelIncarnator : IViewModelIncarnator<IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>>
    {
    }
}
