/*
 * Drives the per-device data point panel. It exposes the device's three data point controls, its
 * name, its icon, and commands to start, stop and refresh online monitoring. Starting first asks
 * the project status service whether the device is usable, then collects data points from every
 * channel provider and hands them to the monitoring service, and finally watches the device
 * connection. IsMonitoring follows the monitoring service's shared Monitoring collection, so
 * starts and stops made elsewhere are reflected here. The commands take the device as their
 * parameter instead of reading the stored model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.ProjectDeviceStatus;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    public class DataPointDeviceControlViewModel : NotifyBindableBase, IDataPointDeviceControlViewModel
    {
        private readonly IPhysicalDeviceModel model;
        private readonly IDataPointOnlineMonitoringService onlineMonitoringService;
        private readonly IProjectDeviceStatusService projectDeviceStatusService;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly IEnumerable<IChannelProvider> channelProviderCollection;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly Func<DeviceFeatureLicenseContextType, IPhysicalDeviceModel, IFeatureLicensingButtonViewModel> featureLicenseButtonViewModelCreator;
        private readonly IDataPointViewFetcher viewFetcher;
        private readonly IDeviceIconReceiver deviceIconReceiver;

        public DataPointDeviceControlViewModel(IPhysicalDeviceModel model, 
            Func<IPhysicalDeviceModel, IDataPointViewFetcher> dataPointViewFetcherCreator,
            IPropertyObserverFactory propertyObserverFactory,
            IDataPointOnlineMonitoringService onlineMonitoringService,
            IProjectDeviceStatusService projectDeviceStatusService,
            IAsyncResultNotifier asyncResultNotifier,
            IEnumerable<IChannelProvider> channelProviderCollection,
            IStatefulConnectionPool connectionPool,
            Func<DeviceFeatureLicenseContextType,IPhysicalDeviceModel, IFeatureLicensingButtonViewModel> featureLicenseButtonViewModelCreator,
            IDeviceIconReceiver deviceIconReceiver)
        {
            this.model = model;
            this.onlineMonitoringService = onlineMonitoringService;
            this.projectDeviceStatusService = projectDeviceStatusService;
            this.asyncResultNotifier = asyncResultNotifier;
            this.channelProviderCollection = channelProviderCollection;
            this.connectionPool = connectionPool;
            this.featureLicenseButtonViewModelCreator = featureLicenseButtonViewModelCreator;
            this.deviceIconReceiver = deviceIconReceiver;
            // The view fetcher is built for this one device, and Dispose releases it.
            viewFetcher = dataPointViewFetcherCreator(this.model);

            // The controls are listed in the order KNX, internal, device.
            DataPointControls = new List<Control>
            {
                viewFetcher.KnxDataPointControl,
                viewFetcher.InternalDataPointControl,
                viewFetcher.DeviceDataPointControl
            };

            Expanded = true;

            // Name reads straight through to the model, so a change of the model's EntityName is
            // forwarded as a change of Name.
            propertyObserverFactory
                .Create<INotifyPropertyChanged>(this.model, "EntityName", (a) =>
                {
                    this.RaisePropertyChanged(() => Name);
                })
                .Register(this);

            // The explicit cast requires the service's Monitoring collection to implement
            // INotifyCollectionChanged, otherwise construction throws InvalidCastException. Every
            // change to that collection re-evaluates IsMonitoring.
            new CollectionObserverFactory()
                .Observe((INotifyCollectionChanged) this.onlineMonitoringService.Monitoring)
                .OnChangeDo(this.OnMonitoringChanged)
                .Register(this);

            StartMonitoringCommand = new RelayCommand(
                async physicalDevice =>
                {
                    // The task is stored before it is awaited, so GetAwaiter can hand out the most
                    // recent start operation.
                    startMonitoringTask = StartMonitoring(physicalDevice);
                    await startMonitoringTask;
                },
                CanStartMonitoring
            );

            StopMonitoringCommand = new RelayCommand(
                StopMonitoring,
                CanStopMonitoring
            );

            // Refresh reuses CanStopMonitoring, so it is enabled only while the device passed as
            // parameter is in the Monitoring collection.
            RefreshDatapointValuesCommand = new RelayCommand(
                RefreshDatapointValues,
                CanStopMonitoring
            );

            InitDataPointUsage();
        }

        public IEnumerable<Control> DataPointControls { get; private set; }

        public IPhysicalDeviceModel Model
        {
            get{ return this.model; }
        }

        public string Name { get { return this.model.EntityName; } }
        public bool Expanded { get { return this.Get<bool>(); } set { this.Set(value); } }
        public ICommand StartMonitoringCommand { get; }
        public ICommand StopMonitoringCommand { get; }
        public ICommand RefreshDatapointValuesCommand { get; }

        private bool isMonitoring;
        private Task startMonitoringTask;

        public bool IsMonitoring
        {
            get { return isMonitoring; }
            // The setter raises a change even when the value is unchanged. It is written by the
            // commands and by OnMonitoringChanged.
            set
            { 
                isMonitoring = value;
                RaisePropertyChanged("IsMonitoring");
            }
        }

        public IFeatureLicensingButtonViewModel FeatureLicensingInfo { get; private set; }

        /// <summary>
        /// Lets callers await the view model itself to wait for the last start triggered by
        /// StartMonitoringCommand. The field is set only there, so this is meaningful only after
        /// the command has run once.
        /// </summary>
        public TaskAwaiter GetAwaiter()
        {
            return startMonitoringTask.GetAwaiter();
        }

        /// <summary>
        /// Clears the control list and disposes the view fetcher created in the constructor, before
        /// the base class cleanup.
        /// </summary>
        public override void Dispose()
        {
            DataPointControls = null;
            this.viewFetcher.Dispose();
            base.Dispose();
        }

        /// <summary>
        /// A parameter that is not a device reaches the service as null. IsMonitoring is set false
        /// directly, as well as through the collection observer.
        /// </summary>
        private void StopMonitoring(object obj)
        {
            this.onlineMonitoringService.StopMonitoring(obj as IPhysicalDeviceModel);
            this.IsMonitoring = false;
        }

        /// <summary>
        /// Enabled only for a device parameter that is not already in the Monitoring collection. A
        /// null or non-device parameter disables the command.
        /// </summary>
        private bool CanStartMonitoring(object obj)
        {
            IPhysicalDeviceModel device = obj as IPhysicalDeviceModel;
            return device != null && !this.onlineMonitoringService.Monitoring.Contains(device);
        }
        
        /// <summary>
        /// Mirror of CanStartMonitoring: true only when the device is currently monitored.
        /// </summary>
        private bool CanStopMonitoring(object obj)
        {
            IPhysicalDeviceModel device = obj as IPhysicalDeviceModel;
            return device != null && this.onlineMonitoringService.Monitoring.Contains(device);
        }
        

        /// <summary>
        /// Each failed step notifies an error and returns without setting IsMonitoring. In the
        /// unavailable case it also goes through StopMonitoring, which sets it false.
        /// </summary>
        private async Task StartMonitoring(object obj)
        {
            var device = obj as IPhysicalDeviceModel;
            if (device == null)
            {
                return;
            }
            // ConfigureAwait(true) resumes on the captured context, where the later notifications
            // and the IsMonitoring update then run.
            var projectState = await projectDeviceStatusService.Check(device.DeviceId).ConfigureAwait(true);
            // Only DeviceUnavailable aborts here; a ProjectNotUpToDate result still lets
            // monitoring start.
            if (projectState.Equals(ProjectDeviceState.DeviceUnavailable))
            {
                StopMonitoring(device);
                this.asyncResultNotifier.Notify(Resources.Resources.UnableToStartMonitoring, InfoMessageEventLevel.Error);
                return;
            }
            // The disposable from MouseCursor.Create covers only the data point collection and the
            // start call. It is released on the failure return as well as on success.
            using (MouseCursor.Create())
            {
                // SelectMany is lazy, so the channel providers are queried when the monitoring
                // service enumerates the sequence, not at this line.
                var dataPointCollection = this.channelProviderCollection.SelectMany(channelProvider => channelProvider.GetAggregatedDataPointCollectionForAllChannels(device));
                if (!await onlineMonitoringService.StartMonitoringAsync(device, dataPointCollection).ConfigureAwait(true))
                {
                    this.asyncResultNotifier.Notify(Resources.Resources.UnableToStartMonitoring,
                        InfoMessageEventLevel.Error);
                    return;
                }
            }
            // After a successful start, a watcher on the pooled connection's IsConnected calls
            // HandleDeviceConnectionStateChange. Each successful start registers another such
            // watcher with this view model.
            var statefulDeviceConnection = this.connectionPool.GetConnection(device.DeviceId);
            statefulDeviceConnection
                .CreateStatic(() => statefulDeviceConnection.IsConnected, (deviceConnection) => this.HandleDeviceConnectionStateChange(deviceConnection, device))
                .Register(this);
            this.IsMonitoring = true;
        }

        /// <summary>
        /// Reports an error only when the device is still in the Monitoring collection and the
        /// connection is down. A reconnect or an already stopped device produces no message, and
        /// monitoring itself is not stopped here.
        /// </summary>
        private void HandleDeviceConnectionStateChange(IStatefulDeviceConnection deviceConnection,
            IPhysicalDeviceModel device)
        {
            var monitoringIsStarted =
                this.onlineMonitoringService.Monitoring.Contains(device);
            if (monitoringIsStarted && !deviceConnection.IsConnected)
            {
                this.asyncResultNotifier.Notify(Resources.Resources.UnableToContinueMonitoring, InfoMessageEventLevel.Error);
            }
        }

        /// <summary>
        /// Whichever item changed, IsMonitoring is recomputed from whether this view model's own
        /// model is in the collection, so a start or stop for another device leaves it correct.
        /// </summary>
        private void OnMonitoringChanged(NotifyCollectionChangedEventArgs obj)
        {
            this.IsMonitoring = this.onlineMonitoringService.Monitoring.Contains(this.model);
        }

        /// <summary>
        /// Fetches current values for the same aggregated data point set used when starting, for
        /// the device given as command parameter.
        /// </summary>
        private void RefreshDatapointValues(object obj)
        {
            var device = obj as IPhysicalDeviceModel;
            this.onlineMonitoringService.GetCurrentValues(device,
                this.channelProviderCollection.SelectMany(cp => cp.GetAggregatedDataPointCollectionForAllChannels(device)));
        }

        private void InitDataPointUsage()
        {
            // The licensing button is built once, for the data point feature context of this
            // device.
            FeatureLicensingInfo = featureLicenseButtonViewModelCreator(DeviceFeatureLicenseContextType.Datapoints, this.Model);
        }
        
        /// <summary>
        /// Evaluated from the model's Type on every read; no change notification is raised for it.
        /// </summary>
        public string IconResource => this.deviceIconReceiver.GetDeviceIconResource(this.Model.Type);
    }
}
