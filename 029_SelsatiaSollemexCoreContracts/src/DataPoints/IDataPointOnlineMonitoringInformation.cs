/*
 * Exposes, with property change notification, an observable collection of the physical devices
 * being monitored.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDataPointOnlineMonitoringInformation : INotifyPropertyChanged
   {
      ObservableCollection<IPhysicalDeviceModel> Monitoring { get; }
   }
}
