/*
 * Alarm-system sub-device settings: hardware id, GSM configuration, KNX and VdsConformity flags,
 * and company contact details. Through INotifyPropertyChanged, implementers raise PropertyChanged
 * so bound views see edits.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IAlarmSystemSubDeviceModel : ISubDeviceModel, INotifyPropertyChanged, IAlarmSystemDeviceSetting
    {
        string HardwareId { get; set; }
        IGsmConfiguration GsmConfiguration { get; set; }
        bool UseKnx { get; set; }
        bool VdsConformity { get; set; }
        string CompanyName { get; set; }
        string TelephoneNumber { get; set; }
    }
}
