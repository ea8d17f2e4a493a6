using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Gives the alarm component models of a discovered physical device.
    /// </summary>
    public interface IDiscoveredAlarmComponentModelsFactory
    {
        IObservableCollection<IAlarmComponentModel> GetAlarmComponentModels(IPhysicalDeviceModel physicalDeviceModel);
    }
}
