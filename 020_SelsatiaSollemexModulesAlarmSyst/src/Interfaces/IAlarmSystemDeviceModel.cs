/*
 * Contract for an alarm system device that joins device, product, tagging, Gds, settings and
 * service interfaces. It adds a settable hardware id string and a GSM configuration object.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IAlarmSystemDeviceModel : IDeviceModel, IDeviceInfo, IProduct, IDeviceBase, IObservableServiceObject, ITaggedObject, IGdsObject, IAlarmSystemDeviceSetting, IServiceObject, System.ComponentModel.INotifyPropertyChanged
    {
        string HardwareId { get; set; }

        Selsatia.Sollemex.Core.Device.GsmConfiguration GsmConfiguration { get; set; }
    }
}
