namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

    /// <summary>
    /// Sidebar view model of a wireless siren indoor.
    /// </summary>
    public interface ISirenIndoorWirelessComponentSidebarViewModel : IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>
    {
    }
}
