namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
    using Selsatia.Sollemex.Universal.Interfaces.Core;

    /// <summary>
    /// Builds the alarm device's part of the device sidebar.
    /// </summary>
    public interface IAlarmSystemDeviceSidebarFragmentViewModelIncarnator : IViewModelIncarnator<IAlarmSystemDeviceSidebarFragmentViewModel>
    {
    }
}
