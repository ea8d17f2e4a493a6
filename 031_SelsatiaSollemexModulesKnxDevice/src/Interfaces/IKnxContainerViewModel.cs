/*
 * Declares the KNX container view model, which extends the shared view model base with change
 * notification, a sidebar region name, and expand flags for the library and sidebar.
 */
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.KnxDevices.Interfaces
{
  public interface IKnxContainerViewModel : IViewModelBase, INotifyPropertyChanged
  {
    string KnxContainerSideBarRegionName { get; set; }
    bool IsLibraryExpanded { get; set; }
    bool IsSidebarExpanded { get; set; }
    bool ShowPropertiesHint { get; set; }
    /// <summary>
    /// These two hint flags have no setter, unlike the one above, so only the implementation
    /// decides their values.
    /// </summary>
    bool DevicesHintVisibility { get; }
    bool AddCatalogDeviceHintVisibility { get; }
    void SetDevicesHint();
  }
}
