/*
 * Lists the internal data points of one physical device on top of the shared big data point list
 * base. LoadDataContext builds the item collection only while a project is open. It then registers
 * the live filtering paths and applies any preselection. New points come in two ways: through a
 * template from CreateNewModel that AddDataPoint names, stores and selects, or through pasted ids
 * that CreateDataPoints copies onto the device. Dropping is never accepted.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.InternalDataPoints
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using Contracts;
    using Contracts.Device;
    using Contracts.DataPoints;
    using Contracts.GdsApi;
    using Contracts.Validation;
    using ConfigurationServiceClient.Contracts;
    using Interfaces;
    using Interfaces.DataPoints;
    using Interfaces.ViewModel;
    using Prism.Events;
    using Resources;
    using Universal;
    using Universal.Interfaces.DragDrop;
    using Universal.Infrastructure;
    using Universal.Types;
    using Universal.Types.DragDrop;
    using Selsatia.Sollemex.Core.Interfaces.DataPoints;
    using Selsatia.Sollemex.Interactivity.Converter;

    public class InternalDataPointListViewModel : BigDataPointListViewModelBase<IInternalDataPointViewModel>, IInternalDataPointListViewModel
    {
        private readonly IInternalDataPointViewModelCollectionFactory collectionFactory;
        private readonly IDataPointModelFactory dataPointFactory;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDataPointProducer dataPointProducer;
        private readonly IPropertyValidator nameValidator;

        public InternalDataPointListViewModel(
            IPhysicalDeviceModel physicalDeviceModel,
            Contracts.ISelectionProvider<IInternalDataPointViewModel> selectedDataPointProvider,
            IInternalDataPointViewModelCollectionFactory collectionFactory,
            IRepositoryFactory repositoryFactory,
            IDataPointModelFactory dataPointFactory,
            IPropertyValidator nameValidator,
            Func<IDataPointCapabilityGuard> createDataPointCapabilityGuard,
            IEventAggregator eventAggregator,
            Func<IDialogBase> dialogCreator,
            IClipboard clipboard,
            IDataPointProducer dataPointProducer,
            ICurrentProjectProvider projectProvider,
            IDataPointOnlineMonitoringInformation dataPointOnlineMonitoringInformation,
            IStatefulConnectionPool gdsDeviceConnectionPool,
            IAsyncResultNotifier resultNotifier,
            Contracts.ISelectionProvider<IDataPointModel> preSelectionProvider,
            IFocusSelectionBuffer selectionBuffer,
            IDataPointContext datpointContext,
            Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService)
            : base(
                physicalDeviceModel,
                createDataPointCapabilityGuard,
                selectedDataPointProvider,
                repositoryFactory,
                dialogCreator,
                eventAggregator,
                clipboard,
                dataPointProducer,
                projectProvider,
                dataPointOnlineMonitoringInformation,
                gdsDeviceConnectionPool,
                resultNotifier,
                preSelectionProvider,
                selectionBuffer,
                datpointContext,
                resolveDataPointInvalidityService)
        {
            this.collectionFactory = collectionFactory;
            this.repositoryFactory = repositoryFactory;
            this.dataPointFactory = dataPointFactory;
            this.nameValidator = nameValidator;
            this.dataPointProducer = dataPointProducer;
        }

        /// <summary>
        /// These hand the base class the change-log key for deletions and the clipboard format name
        /// used by this list.
        /// </summary>
        protected override string ChangeLogDeleteKey => "ChangeLogDeleteInternalDataPointSelection";

        protected override string ClipboardFormatString => "VarDataPointUris";

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// AddDataPoint reads DataPointViewModelCollection, which LoadDataContext builds. The
        /// logical name is made unique against the logical names already in the list, seeded from
        /// the new entity name. It is set before Create so that the stored record already carries
        /// it.
        /// </summary>
        public void AddDataPoint(IDataPointModel newData)
        {
            using (var repo = this.repositoryFactory.CreateRepository())
            {
                newData.LogicalName = this.nameValidator.CreateLogicalName(
                    this.DataPointViewModelCollection.Select(d => d.Model.LogicalName),
                    new[] { newData.EntityName });
                repo.Create(newData);
                // Creation is saved under its own change-log key, and only then is the new point
                // selected.
                repo.SaveChanges("ChangeLogCreateInternalDataPoint");
                this.SelectDataPoints(new[] { newData });
            }
        }

        /// <summary>
        /// Nothing can be dropped onto this list.
        /// </summary>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            return DragDropOperations.None;
        }

        public IInternalDataPointModel CreateNewModel()
        {
            // This returns an unsaved template for the list's device. AddDataPoint is what stores
            // it.
            return this.dataPointFactory.CreateTemplate<IInternalDataPointModel>(this.PhysicalDevice);
        }

        public override void LoadDataContext()
        {
            // With no project open, no collection is built and no handler is attached.
            if (this.ProjectProvider.IsProjectOpen())
            {
                this.DataPointViewModelCollection = this.CreateDataPointViewModelCollection(this.PhysicalDevice);

                // Each add, remove or reset in the collection registers the live filtering paths
                // again.
                this.DataPointViewModelCollection.CollectionChanged += this.InternalDataPointViewModelsCollectionChanged;

                this.AddLiveTimeFilterProperties();

                // A single preselected point is only tried when the preselection provider holds
                // items.
                if (this.PreSelectionProvider.SelectedItems.Any())
                {
                    this.TrySelectSingleDataPoint();
                }
            }
        }

        protected override ObservableCollection<IInternalDataPointViewModel> CreateDataPointViewModelCollection(IPhysicalDeviceModel device)
        {
            // The collection is built by the factory for the list's own device.
            return this.collectionFactory.Create(this.PhysicalDevice);
        }

        protected override void CreateDataPoints(IList<ISerializedEntity> serializedServiceObjects)
        {
            // The serialized entities are copied by id onto this device, and only data point
            // models are kept. ToArray runs the copy once before selecting the result.
            var copiedDataPoints = this.dataPointProducer.CopyFrom(serializedServiceObjects.Select(s => s.Id), this.PhysicalDevice)
                   .OfType<IDataPointModel>().ToArray();
            this.SelectDataPoints(copiedDataPoints);
        }

        private void AddLiveTimeFilterProperties()
        {
            // This registers the property paths "DataPointLocalization.TypeName" and
            // "Model.EntityName", built with nameof, so renaming a member keeps them in step.
            this.AddLiveFilteringProperty($"{nameof(IDataPointViewModel.DataPointLocalization)}.{nameof(IDataPointLocalizationViewModel.TypeName)}");
            this.AddLiveFilteringProperty($"{nameof(IDataPointViewModel.Model)}.{nameof(IDataPointModel.EntityName)}");
        }

        private void InternalDataPointViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.AddLiveTimeFilterProperties();
        }
    }
}
