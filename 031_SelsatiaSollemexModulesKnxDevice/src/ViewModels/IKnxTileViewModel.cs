using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    /// <summary>
    /// The KNX tile of the project dashboard, also offered as a quick navigation item.
    /// </summary>
    public interface IKnxTileViewModel : ITileViewModel, IQuickNavigationItemViewModel, IWeakEventListenerHost
    {
    }
}
