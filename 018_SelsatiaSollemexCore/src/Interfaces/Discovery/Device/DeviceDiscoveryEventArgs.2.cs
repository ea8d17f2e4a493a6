/*
 * Declares the discovery notification kinds and a startable, stoppable, disposable client that
 * raises DeviceDiscoveryEventArgs notifications, with Started reporting whether it runs.
 */
namespace Selsatia.Sollemex.Core.Interfaces.Discovery.Device
{
    using System;

    public enum EventType
    {
        Discovered,
        Update,
        Bye
    }

    public interface IDeviceDiscoveryClient : IDisposable
    {
        event EventHandler<DeviceDiscoveryEventArgs> DiscoveryNotificationEvent;

        bool Started { get; }

        void Start();

        void Stop();
    }
}
