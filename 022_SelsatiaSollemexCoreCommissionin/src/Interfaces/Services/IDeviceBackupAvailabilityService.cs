/*
 * Exposes whether a device backup is available and raises change notifications.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces.Services
{
    internal interface IDeviceBackupAvailabilityService : INotifyPropertyChanged
    {
        bool BackupAvailable { get; }
    }
}
