/*
 * Catalog entry for a device component, adding child sub-component view models, expansion state
 * and a firmware suffix.
 */
using System.Collections.ObjectModel;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceComponentViewModel : ICatalogItemViewModel
    {
        ObservableCollection<IDeviceSubComponentViewModel> SubComponents { get; }

        bool IsExpanded { get; set; }

        string FirmwareSuffix { get; }
    }
}
