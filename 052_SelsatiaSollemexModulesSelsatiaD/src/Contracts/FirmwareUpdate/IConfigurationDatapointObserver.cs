using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate
{
    /// <summary>
    /// Follows the status and progress data points of a device's bus scan; awaitable until the
    /// first read is done.
    /// </summary>
    public interface IConfigurationDatapointObserver : INotifyPropertyChanged, IDisposable
    {
        IDiscoveredDeviceModel Device { get; }

        ConfigurationRequestState LatestStatus { get; }

        string Message { get; }

        int LatestPercentage { get; }

        TaskAwaiter GetAwaiter();
    }
}
