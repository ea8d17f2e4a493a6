/*
 * Simulates the firmware update service with a fixed list of made-up devices and timed progress,
 * without contacting any device. The constructor starts a task that dispatches the filling of
 * Items. One device, the one with id "2-9", is registered in exceptionDictionary. For each update,
 * UpdateAsync resets the model and runs UpdateMock on a separate task. UpdateMock steps the
 * progress and then either copies the target firmware version or fails, depending on whether the
 * device is in that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Models;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using XmlRpc = CookComputing.XmlRpc;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    public class FirmwareUpdateServiceMockup : IFirmwareUpdateService
    {
        /// <summary>
        /// Items starts empty and is filled only when the dispatched action runs after its
        /// one-second sleep, so readers right after construction see no devices.
        /// </summary>
        public FirmwareUpdateServiceMockup(Func<Universal.Interfaces.Progress.IProgress> createProgressInstance)
        {
            this.createProgressInstance = createProgressInstance;
            Items = new SelsatiaObservableCollection<IFirmwareUpdateItemModel>();
            Task.Factory.StartNew(() =>
            {
                Dispatch.Action(() =>
                {
                    Thread.Sleep(1000);
                    Items.Add(new FirmwareUpdateItemModel(CreateDiscoveredDeviceModelMock(@"A-Device", "GIADEVKX01", "1-1", "00:00:00:00:01:01"), null));
                    Items.Add(new FirmwareUpdateItemModel(CreateDiscoveredDeviceModelMock(@"A-Device", "GIADEVKX01", "1-2", "00:00:00:00:01:02"), null));
                    Items.Add(new FirmwareUpdateItemModel(CreateDiscoveredDeviceModelMock(@"Logic module", "GILOMOKX01", "2-1", "00:00:00:00:02:01"), null));
                    Items.Add(new FirmwareUpdateItemModel(CreateDiscoveredDeviceModelMock(@"Logic module", "GILOMOKX01", "2-2", "00:00:00:00:02:02"), null));
                    Items.Add(new FirmwareUpdateItemModel(CreateDiscoveredDeviceModelMock(@"G1", "GIG1LXKXIP", "3-9", "00:00:00:00:02:08"), null));
                    Items.Add(new FirmwareUpdateItemModel(CreateDiscoveredDeviceModelMock(@"KNX IP Router V3", "GIKXIPRT01", "4-10", "00:00:00:00:02:08"), null));

                    // This item is registered under its DeviceId before it is added to Items, so
                    // any update of it ends in UpdateMock's failure branch.
                    var item = new FirmwareUpdateItemModel(CreateDiscoveredDeviceModelMock(@"Logic module Error", "GILOMOKX01", "2-9", "00:00:00:00:02:09"), null);
                    this.exceptionDictionary.Add(item.DeviceId, new Exception("Error in mockup service for device id " + item.DeviceId));
                    Items.Add(item);
                });
            });
        }

        public SelsatiaObservableCollection<IFirmwareUpdateItemModel> Items { get; }

        /// <summary>
        /// Before the work starts, the model is marked not updateable, its status is set to one
        /// without an exception, and it gets a fresh progress instance. The task is stored in
        /// Worker and also returned. For the registered device it completes faulted.
        /// </summary>
        public Task UpdateAsync(IFirmwareUpdateItemModel model)
        {
            model.IsUpdateable = false;
            model.Status = new FirmwareUpdateStatus(exception: null);
            model.Progress = createProgressInstance();
            var task = Task.Factory.StartNew(() =>
            {
                UpdateMock(model);
            });
            model.Worker = task;
            return task;
        }

        private IDiscoveredDeviceModel CreateDiscoveredDeviceModelMock(string deviceName, string type, string deviceId, string macAddress)
        {
            var info = new ProductInfo
            {
                ProductName = deviceName
            };
            return new DiscoveredDeviceModelMock
            {
                EntityName = deviceName,
                FirmwareVersion = new Version(1, 0),
                Uid = deviceId,
                Type = type,
                Address = IPAddress.Parse("127.0.0.1"),
                ProductInformation = info,
                MacAddress = macAddress,
                HardwareVersion = "1.0.0.0"
            };
        }

        /// <summary>
        /// Takes about ten seconds: progress reads 0, then 50 after five seconds, then 100 after
        /// ten. A registered device is made updateable again and its firmware version stays
        /// unchanged. Every other device takes the target package's version.
        /// </summary>
        private void UpdateMock(IFirmwareUpdateItemModel model)
        {
            try
            {
                model.Progress.IsRunning = true;
                model.Progress.Value = 0;
                Thread.Sleep(5000);
                model.Progress.Value = 50;
                Thread.Sleep(5000);
                model.Progress.Value = 100;
                if (this.exceptionDictionary.ContainsKey(model.DeviceId))
                {
                    model.IsUpdateable = true;
                    // The failure status is set on the model before the throw, so it is in place
                    // even though the rethrown exception is a different object.
                    model.Status = new FirmwareUpdateStatus(new AggregateException(new XmlRpc.XmlRpcFaultException(0, string.Empty)));
                    throw this.exceptionDictionary[model.DeviceId];

                }

                model.FirmwareVersion = model.TargetPackage.FirmwareVersion;
            }
            finally
            {
                // Runs on both the success and failure paths, so IsRunning never stays true after
                // an update ends.
                model.Progress.IsRunning = false;
            }
        }

        private readonly Func<Universal.Interfaces.Progress.IProgress> createProgressInstance;
        /// <summary>
        /// Keyed by DeviceId. It is written only by the constructor's dispatched action and read by
        /// UpdateMock, so an update started before that action has run finds no entry and succeeds.
        /// </summary>
        private readonly IDictionary<string, Exception> exceptionDictionary = new Dictionary<string, Exception>();
    }

    /// <summary>
    /// Settable property bag for a discovered device. The constructor supplies empty tags, new
    /// health states and the KNX system type. PackageId and LogicalName have private setters that
    /// nothing here calls, so they stay null. IsDeviceHealthy returns true whatever HealthStates
    /// holds.
    /// </summary>
    public class DiscoveredDeviceModelMock : NotifyBindableBase, IDiscoveredDeviceModel
    {
        public DiscoveredDeviceModelMock()
        {
            HealthStates = new HealthStates();
            Tags = new List<string>();
            SystemType = Core.Contracts.SystemTypeEnum.KNX;
        }

        public ProductInfo ProductInformation { get; set; }

        public string EntityName { get; set; }

        public Version FirmwareVersion { get; set; }

        public string HardwareVersion { get; set; }

        public string Type { get; set; }

        public Core.Contracts.SystemTypeEnum SystemType { get; set; }

        public IEnumerable<string> Tags { get; set; }

        public string Uid { get; set; }

        public string MacAddress { get; set; }

        public IPAddress Address { get; set; }

        public string ServiceUrl { get; set; }

        public string GdsApiUrl { get; set; }

        public string ModelName { get; set; }

        public IHealthStates HealthStates { get; set; }

        public string DeviceDescriptionUrl { get; set; }

        public string DeviceDefinitionUrl { get; set; }

        public string PresentationUrl { get; set; }

        public string DiagnosticUrl { get; set; }

        public bool HasGds { get; set; }

        public string PackageId { get; private set; }

        public string LogicalName { get; private set; }

        public string FirmwareUpdateUrl { get; set; }

        public bool ConnectedToSda { get; set; }

        public bool IsDeviceHealthy()
        {
            return true;
        }
    }
}
