namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels;
    using Selsatia.Sollemex.Universal.Collections;

    /// <summary>
    /// The devices of the project as functional channel tree items.
    /// </summary>
    public interface IFunctionalChannelsDeviceViewModelList : IObservableCollection<FunctionalItemDeviceViewModel>
    {
    }
}
