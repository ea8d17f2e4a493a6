/*
 * Factory for discovered alarm component view models: GetViewModel builds one for a package device
 * and alarm hardware id, while Create asynchronously builds an array for a physical alarm device.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
  public interface IDiscoveredAlarmComponentViewModelFactory
  {
    IDiscoveredAlarmComponentViewModel GetViewModel(IPackageDeviceModel packageDeviceModel, IAlarmHardwareId alarmHardwareId);
    Task<IDiscoveredAlarmComponentViewModel[]> Create(IPhysicalDeviceModel alarmDeviceModel);
  }
}
