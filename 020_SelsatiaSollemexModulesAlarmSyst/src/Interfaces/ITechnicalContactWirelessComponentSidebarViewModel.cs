namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

    /// <summary>
    /// Sidebar view model of a wireless technical contact.
    /// </summary>
    public interface ITechnicalContactWirelessComponentSidebarViewModel : IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>
    {
    }
}
