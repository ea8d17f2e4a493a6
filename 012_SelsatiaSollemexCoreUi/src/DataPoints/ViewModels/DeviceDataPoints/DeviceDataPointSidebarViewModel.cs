/*
 * Sidebar view model for a single device data point. It wraps the supplied data point view model
 * and exposes the model's URN, its default, min and max values as strings, its localization view
 * model, and whether the KNX integration feature is available. Feature availability is resolved
 * lazily: the first read starts an asynchronous query and returns false, and completion swaps in
 * the real value and raises a change notification. A firmware-version observer rebuilds that lazy
 * value, so the next read queries again. Drags accept one serialized entity as a copy, while the
 * drop itself does nothing.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints
{
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Contracts;
    using Contracts.DataPoints;
    using Contracts.Device;
    using Contracts.Package;
    using ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    using Ui.Interfaces.DataPoints;
    using Universal.Helper;
    using Universal.Interfaces.DragDrop;
    using Universal.Mvvm;
    using Universal.Types.DragDrop;
    using IDeviceDataPointViewModel = Selsatia.Sollemex.Core.Contracts.DataPoints.IDeviceDataPointViewModel;

    public class DeviceDataPointSidebarViewModel : DataPointSidebarViewModelBase, IDeviceDataPointSidebarViewModel
    {
        private readonly IEntityAddressingScheme dataPointUrnService;
        private readonly UiDatapointValueConverter datapointValueConverter;
        private readonly IFeatureService featureService;
        /// <summary>
        /// Task of the most recent feature query. It is assigned only when the lazy value is first
        /// evaluated, and GetAwaiter awaits it.
        /// </summary>
        private Task task;
        private string urn;
        /// <summary>
        /// Replaced as a whole rather than reset. InitFeatureValues installs a querying lazy, and
        /// the query's completion installs a constant one.
        /// </summary>
        private Lazy<bool> knxIntegrationFeature;

        public DeviceDataPointSidebarViewModel(
            IViewSettingsRepository viewSettingsRepository, 
            IEntityAddressingScheme dataPointUrnService, 
            IDataPointOnlineMonitoringInformation dataPointMonitoringIsRunningService, 
            IDeviceDataPointViewModel currentDataPointViewModel,
            Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator, IFeatureService featureService)
            : base(dataPointMonitoringIsRunningService, viewSettingsRepository, false)
        {
            this.dataPointUrnService = dataPointUrnService;
            this.datapointValueConverter = new UiDatapointValueConverter();

            this.CurrentDataPointViewModel = currentDataPointViewModel;
            this.featureService = featureService;

            // Must run after CurrentDataPointViewModel is assigned, because CurrentDataPointModel
            // reads through it.
            this.DataPointLocalization = dataPointLocalizationViewModelCreator(this.CurrentDataPointModel);
            
            // When the device's firmware version changes, InitFeatureValues runs again, so feature
            // availability is re-queried for the new firmware.
            PropertyObserverFactory.CreateStatic(this.CurrentDataPointViewModel.PhysicalDeviceModel, () => this.CurrentDataPointViewModel.PhysicalDeviceModel.FirmwareVersion, InitFeatureValues)
                .Register(this);

            // The explicit call gives KnxIntegrationFeature a lazy value to read before any
            // firmware change is observed.
            this.InitFeatureValues(CurrentDataPointViewModel.PhysicalDeviceModel);
        }

        public IDataPointViewModel CurrentDataPointViewModel { get; private set; }
        public IDataPointModel CurrentDataPointModel => this.CurrentDataPointViewModel.Model;
        public IIdObject Id => this.CurrentDataPointModel.Id;
        
        public string Urn
        {
            get
            {
                // The URN is computed at most once per non-null result. A null model, or a null
                // result from GetUrn, leaves the cache empty, so the next read tries again.
                if (this.urn == null && this.CurrentDataPointModel != null)
                {
                    this.urn = this.dataPointUrnService.GetUrn(this.CurrentDataPointModel);
                }

                return this.urn;
            }
        }

        /// <summary>
        /// DefaultValue, Min and Max give an empty string when there is no model. Otherwise the
        /// converter formats the raw value in the context of the model.
        /// </summary>
        public string DefaultValue => 
            this.CurrentDataPointModel == null ? string.Empty :this.datapointValueConverter.ConvertToString(this.CurrentDataPointModel.DefaultValue, this.CurrentDataPointModel);
        public string Min => 
            this.CurrentDataPointModel == null ? string.Empty :this.datapointValueConverter.ConvertToString(this.CurrentDataPointModel.Min, this.CurrentDataPointModel);
        public string Max => 
            this.CurrentDataPointModel == null ? string.Empty :this.datapointValueConverter.ConvertToString(this.CurrentDataPointModel.Max, this.CurrentDataPointModel);

        public IDataPointLocalizationViewModel DataPointLocalization { get; private set; }

        public bool KnxIntegrationFeature => this.knxIntegrationFeature.Value;

        public T GetModel<T>() where T : class => this.CurrentDataPointViewModel.GetModel<T>();
        
        public override void Dispose()
        {
            if (this.DataPointLocalization != null)
            {
                this.DataPointLocalization.Dispose();
                this.DataPointLocalization = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// A drag of two items gives None. A single item that is not an ISerializedEntity gives
        /// None. A template view model refuses every drop. Only a single serialized entity dropped
        /// on a non-template gives Copy.
        /// </summary>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            if (operationRequest.DragItems.Count() > 1)
            {
                return DragDropOperations.None;
            }
            
            if (!(operationRequest.DragItems.First() is ISerializedEntity))
            {
                return DragDropOperations.None;
            }

            if (this.CurrentDataPointViewModel is IDataPointViewModelTemplate)
            {
                return DragDropOperations.None;
            }

            return DragDropOperations.Copy;
        }

        /// <summary>
        /// An accepted drop completes immediately and changes nothing here.
        /// </summary>
        public Task ExecuteDrop(IDragDropOperationArgs operation) => Task.CompletedTask;

        public void ExecutePropertyInfoDrop(ITransferObject transferObject, string propertyInfo)
        {
            (this.CurrentDataPointViewModel as IPropertyDropInfo)?.ExecutePropertyInfoDrop(transferObject, propertyInfo);
        }

        public TaskAwaiter GetAwaiter() => this.task.GetAwaiter();

        private void InitFeatureValues(IPhysicalDeviceModel device)
        {
            // Until the query finishes, reads return false. For example, on a device that supports
            // the feature, the first read gives false, the query starts, and after completion the
            // binding re-reads and gets true.
            this.knxIntegrationFeature = new Lazy<bool>(() =>
            {
                task = new NotifyTaskCompletion<bool>(
                    featureService.IsFeatureAvailable(device, FeatureEnum.DeviceDataPointKnxIntegration), false,
                    value =>
                    {
                        // The constant lazy stops later reads from starting new queries. Raising
                        // the change makes bindings fetch the resolved value.
                        knxIntegrationFeature = new Lazy<bool>(() => value);
                        RaisePropertyChanged(nameof(KnxIntegrationFeature));
                    }).Task;

                return false;
            });
            // Tells bindings the old value is stale. Their re-read evaluates the new lazy, which
            // starts the query.
            RaisePropertyChanged(nameof(KnxIntegrationFeature));
        }
    }
}
