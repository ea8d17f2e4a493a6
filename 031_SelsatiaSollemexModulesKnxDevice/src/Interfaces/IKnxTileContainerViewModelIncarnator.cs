using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.KnxDevices.Interfaces
{
    /// <summary>
    /// Incarnator of the KNX container view: hands out the container view model and handles the navigation into and out of it.
    /// </summary>
    public interface IKnxTileContainerViewModelIncarnator : IViewModelIncarnator<IKnxContainerViewModel>
    {
    }
}
