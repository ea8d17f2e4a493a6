/*
 * Keeps a keyed store of discovered devices current from a set of discovery clients and reports
 * each device's presence through StateEvent. Start hooks the manager's handler onto every client
 * and starts any client not yet running. Each Discovered or Update notification then either adds a
 * new device under its Uid or copies the incoming fields into the stored one, and raises a true
 * state. A Bye notification raises a false state without touching the store. Stop and Dispose stop
 * the clients and unhook the handler, and a shutdown event published through the aggregator
 * disposes the manager.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

using Prism.Events;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Selsatia.Sollemex.Core.Discovery
{
    public class DeviceDiscoveryManager : IDeviceDiscoveryManager
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceDiscoveryManager));
        /// <summary>
        /// Keyed by device Uid and supplied by the caller; the reference is kept as given, so the
        /// caller sees every entry added here.
        /// </summary>
        private readonly IDictionary<string, IDiscoveredDeviceModel> collectionOfDiscoveredDevices;
        /// <summary>
        /// Snapshot of the clients taken in the constructor; later changes to the passed sequence
        /// are not seen.
        /// </summary>
        private readonly IList<IDeviceDiscoveryClient> clients;
        private bool disposed;

        /// <summary>
        /// The manager the program started; the shell's bootstrapper sets it and the application disposes it on exit.
        /// </summary>
        public static IDeviceDiscoveryManager Instance { get; set; }

        public DeviceDiscoveryManager(
            IEnumerable<IDeviceDiscoveryClient> clients, 
            IDictionary<string, IDiscoveredDeviceModel> collectionOfDiscoveredDevices, 
            IEventAggregator aggregator)
        {
            if (clients == null)
            {
                throw new ArgumentNullException(nameof(clients));
            }
            this.clients = clients.ToList();
            // The device store is kept without a null check, while a null aggregator only means
            // there is no shutdown subscription.
            this.collectionOfDiscoveredDevices = collectionOfDiscoveredDevices;
            if (aggregator != null)
            {
                // Publishing the shutdown event disposes the manager, which stops every client.
                aggregator.GetEvent<Universal.Infrastructure.GptShutdownEvent>().Subscribe(
                    args => Dispose());
            }
        }

        /// <summary>
        /// True as soon as any one client reports Started, even if the others are stopped.
        /// </summary>
        public bool Started => this.clients.Any(client => client.Started);

        private void ClientDiscoveryNotificationEvent(object sender, IDeviceDiscoveryEventArgs args)
        {
            switch (args.EventType)
            {
                // Discovered and Update are handled alike: a device first seen in an Update is
                // added, and one seen again in a Discovered notification is updated.
                case EventType.Discovered:
                case EventType.Update:
                    AddOrUpdate(args.Device);
                    RaiseStateEvent(args.Device, true);
                    break;
                // Bye only reports the device as gone; its entry stays in the store.
                case EventType.Bye:
                    RaiseStateEvent(args.Device, false);
                    break;
                default:
                    // Any other event type throws from inside the client's own event raise.
                    throw new NotSupportedException();
            }
        }

        private void AddOrUpdate(IDiscoveredDeviceModel discoveredDevice)
        {
            // A null device or an empty Uid is logged and not stored, yet the caller still raises
            // a true state event for it afterwards.
            if (string.IsNullOrEmpty(discoveredDevice?.Uid))
            {
                Log.InfoFormat($"Received Discovered or Update event without device id for discovered device {discoveredDevice}");
                return;
            }
            // An existing entry is updated in place rather than replaced, so other holders of the
            // stored instance see the new values.
            if (this.collectionOfDiscoveredDevices.ContainsKey(discoveredDevice.Uid))
            {
                OnUpdate(discoveredDevice);
                return;
            }
            Log.InfoFormat($"Add new discovered device to collection {discoveredDevice}");
            this.collectionOfDiscoveredDevices.Add(discoveredDevice.Uid, discoveredDevice);
        }

        private void OnUpdate(IDiscoveredDeviceModel deviceModel)
        {
            IDiscoveredDeviceModel discoveredDevice = this.collectionOfDiscoveredDevices[deviceModel.Uid];
            IDiscoveredDeviceModel modelWithUpdates = null;

            // Records the stored model if any of the assignments below raises PropertyChanged, so
            // the log line is written only when at least one change was reported.
            PropertyChangedEventHandler setModelWithUpdates = (sender, args) => modelWithUpdates = sender as IDiscoveredDeviceModel;
            try
            {
                // The handler is attached only while the fields are copied and is removed in the
                // finally block, even if a setter throws.
                discoveredDevice.PropertyChanged += setModelWithUpdates;
                discoveredDevice.EntityName = deviceModel.EntityName;
                discoveredDevice.FirmwareVersion = deviceModel.FirmwareVersion;
                discoveredDevice.Address = deviceModel.Address;
                discoveredDevice.HealthStates = deviceModel.HealthStates;
                discoveredDevice.ConnectedToSda = deviceModel.ConnectedToSda;
                discoveredDevice.GdsApiUrl = deviceModel.GdsApiUrl;
                discoveredDevice.ServiceUrl = deviceModel.ServiceUrl;
                discoveredDevice.DeviceDescriptionUrl = deviceModel.DeviceDescriptionUrl;
                discoveredDevice.DeviceDefinitionUrl = deviceModel.DeviceDefinitionUrl;
                discoveredDevice.PresentationUrl = deviceModel.PresentationUrl;
                discoveredDevice.FirmwareUpdateUrl = deviceModel.FirmwareUpdateUrl;
                discoveredDevice.DiagnosticUrl = deviceModel.DiagnosticUrl;

                if (modelWithUpdates != null)
                {
                    Log.InfoFormat($"Updated discovered device {modelWithUpdates}");
                }
            }
            finally
            {
                modelWithUpdates = null;
                discoveredDevice.PropertyChanged -= setModelWithUpdates;
            }
        }


        public void Dispose()
        {
            if (!this.disposed)
            {
                // Stop runs before the flag is set because Stop returns at once when disposed is
                // true; a second Dispose does nothing.
                this.Stop();
                this.disposed = true;
            }
        }

        public event EventHandler<StateEventEventArgs> StateEvent;

        public void Start()
        {
            foreach (var client in this.clients)
            {
                // The handler is subscribed on every call, while a client that is already started
                // is not started again.
                client.DiscoveryNotificationEvent += this.ClientDiscoveryNotificationEvent;
                if (!client.Started)
                {
                    client.Start();
                }
            }
        }


        public void Stop()
        {
            // After Dispose this returns at once, leaving the clients as they were.
            if (this.disposed)
            {
                return;
            }
            foreach (var client in this.clients.ToList())
            {
                client.Stop();
                client.DiscoveryNotificationEvent -= this.ClientDiscoveryNotificationEvent;
            }
        }

        private void RaiseStateEvent(IDiscoveredDeviceModel device, bool state)
        {
            // Raised synchronously on whatever thread the client used to send its notification.
            StateEvent?.Invoke(this, new StateEventEventArgs(device, state));
        }
    }
}
