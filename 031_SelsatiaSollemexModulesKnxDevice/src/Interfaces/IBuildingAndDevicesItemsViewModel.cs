/*
 * Declares a view model, with change notification, that holds a selected tab index and exposes a
 * building tile container and a KNX library view model.
 */
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using System.ComponentModel;

namespace Selsatia.Sollemex.Modules.KnxDevices.Interfaces
{
  public interface IBuildingAndDevicesItemsViewModel : INotifyPropertyChanged
  {
    int SelectedTabIndex { get; set; }
    IBuildingTileContainerViewModel ViewModel { get; }
    IKnxLibraryViewModel DeviceItemsViewModel { get; }
  }
}
