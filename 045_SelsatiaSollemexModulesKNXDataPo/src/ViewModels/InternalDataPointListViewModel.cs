/*
 * Manages the editable list of internal data points for one physical device, on top of the generic
 * editable list base. LoadDataContext builds the view-model collection only while a project is
 * open. It hooks the collection's change event so live filter properties are re-added after every
 * change, then selects a pre-selected point if there is one. AddDataPoint gives a new model a
 * logical name, saves it, selects it, and compares the device's data point license count status
 * before and after. CreateDataPoints copies pasted entities onto this device and selects the
 * copies. Drop requests are refused.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels
{
  using System.Collections.ObjectModel;

  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Core.Contracts.DataPoints;
  using Selsatia.Sollemex.Core.Contracts.GdsApi;
  using Selsatia.Sollemex.Core.Contracts.Licensing;
  using Selsatia.Sollemex.Core.Contracts.Validation;
  using Selsatia.Sollemex.Core.Ui.Interfaces;
  using Selsatia.Sollemex.Core.Ui.Interfaces.CopyPaste;
  using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
  using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
  using Selsatia.Sollemex.Universal;
  using Selsatia.Sollemex.Universal.Infrastructure;
  using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
  using Selsatia.Sollemex.Universal.Types.DragDrop;

  using Prism.Events;

  using System;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.Linq;

  /// <summary>
  /// Most constructor arguments go straight to the base class; only the services this class calls
  /// itself are also kept in fields.
  /// </summary>
  public class InternalDataPointListViewModel : EditableDataPointListViewModelBase<IInternalDataPointViewModel>, IInternalDataPointListViewModel
  {
      private readonly IInternalDataPointViewModelCollectionFactory collectionFactory;
      private readonly IDataPointProducer dataPointProducer;
      /// <summary>
      /// Used only in AddDataPoint, to show the data point licensing dialog for this device.
      /// </summary>
      private readonly IDeviceFeatureLicensingDialogFactory dialogFactory;
      /// <summary>
      /// Fixed at construction for this device and the Datapoints context. AddDataPoint reads its
      /// CountStatus twice around a save.
      /// </summary>
      private readonly IDeviceFeatureLicenseService deviceFeatureLicenseService;
      /// <summary>
      /// Produces the logical name of a data point added through AddDataPoint.
      /// </summary>
      private readonly IPropertyValidator nameValidator;
      private readonly IRepositoryFactory repositoryFactory;
      private readonly IInternalChannelProvider internalChannelProvider;

      public InternalDataPointListViewModel(IPhysicalDeviceModel physicalDeviceModel,
                                            ISelectionProvider<IInternalDataPointViewModel> selectedDataPointProvider,
                                            IInternalDataPointViewModelCollectionFactory collectionFactory,
                                            IRepositoryFactory repositoryFactory,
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
                                            ISelectionProvider<IDataPointModel> preSelectionProvider,
                                            IFocusSelectionBuffer selectionBuffer,
                                            IDataPointContext datapointContext,
                                            Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService,
                                            IDataPointOnlineMonitoringService dataPointOnlineMonitoringService,
                                            IDeviceFeatureLicensingDialogFactory dialogFactory,
                                            IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory,
                                            IConstraintsService constraintsService,
                                            IInternalChannelProvider internalChannelProvider,
                                            Func<IRepository, IEnumerable<IDataPointModel>, IDataPointService> createDataPointService)
              : base(physicalDeviceModel,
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
                     datapointContext,
                     resolveDataPointInvalidityService,
                     dataPointOnlineMonitoringService,
                     dialogFactory,
                     deviceFeatureLicenseServiceFactory,
                     constraintsService,
                     createDataPointService)
      {
        this.collectionFactory = collectionFactory;
        this.repositoryFactory = repositoryFactory;
        this.nameValidator = nameValidator;
        this.dataPointProducer = dataPointProducer;
        this.dialogFactory = dialogFactory;
        this.internalChannelProvider = internalChannelProvider;

        // The factory indexer takes the device and the license context, so the service follows
        // data point quantities of this one device only.
        this.deviceFeatureLicenseService = deviceFeatureLicenseServiceFactory[physicalDeviceModel,
                                                                              DeviceFeatureLicenseContextType.Datapoints];
      }
      /// <summary>
      /// Overrides that supply the base class with the change-log key for deleting a selection and
      /// the clipboard format name for copied data point URIs.
      /// </summary>
      protected override string ChangeLogDeleteKey => "ChangeLogDeleteInternalDataPointSelection";
      protected override string ClipboardFormatString => "VarDataPointUris";

      /// <summary>
      /// Gives the base class the internal channel provider injected here instead of any other
      /// channel source.
      /// </summary>
      protected override IChannelProvider ChannelProvider => this.internalChannelProvider;
      public override void Dispose()
      {
        base.Dispose();
      }
      /// <summary>
      /// The caller builds the model, for example with CreateNewModel. This method names, creates,
      /// saves and selects it, then decides whether to show the licensing dialog.
      /// </summary>
      public void AddDataPoint(IDataPointModel newData)
      {
        // This snapshot must be taken before the save, or the before/after comparison would see
        // the same status twice.
        DeviceFeatureQuantityStatus statusBeforeAddingDataPoint = this.deviceFeatureLicenseService.CountStatus;

        using (var repository = this.repositoryFactory.CreateRepository())
        {
          // The new name is built from the set of logical names already in the collection plus the
          // model's EntityName. A HashSet collapses repeated names before the validator sees them.
          newData.LogicalName = this.nameValidator.CreateLogicalName(new HashSet<string>(this.DataPointViewModelCollection.Select(dataPointViewModel => dataPointViewModel.Model.LogicalName)),
                                                                newData.EntityName);

          repository.Create(newData);
          repository.SaveChanges("ChangeLogCreateInternalDataPoint");
          // Runs inside the repository scope, after SaveChanges, so the selection refers to the
          // saved point.
          this.SelectDataPoints(newData.Id);
        }

        DeviceFeatureQuantityStatus statusAfterAddingDataPoint = this.deviceFeatureLicenseService.CountStatus;
        // The dialog appears only when the helper judges the change from the before status to the
        // after status worth showing. An add that leaves the status unchanged in the relevant way
        // shows nothing.
        if (DeviceFeatureQuantityStatusDialogHelper.IsShowDialogNeeded(statusBeforeAddingDataPoint,
                                                                       statusAfterAddingDataPoint))
        {
          this.dialogFactory.ShowDialog(this.PhysicalDevice,
                                        DeviceFeatureLicenseContextType.Datapoints);
        }
      }

      /// <summary>
      /// Returns None for every request, so nothing can be dropped onto this list.
      /// </summary>
      public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
      {
        return DragDropOperations.None;
      }

      /// <summary>
      /// Only builds a variable data point model for this device through the producer. Naming and
      /// saving are left to AddDataPoint.
      /// </summary>
      public IInternalDataPointModel CreateNewModel()
      {
        return this.dataPointProducer.CreateVarDatapoint(this.PhysicalDevice);
      }

      /// <summary>
      /// With no project open, nothing happens and the collection keeps its previous value.
      /// </summary>
      public override void LoadDataContext()
      {
        if (this.ProjectProvider.IsProjectOpen())
        {
          this.DataPointViewModelCollection = this.CreateDataPointViewModelCollection(this.PhysicalDevice);
          // Subscribed after the new collection is assigned, so later adds and removes re-run
          // AddLiveTimeFilterProperties.
          this.DataPointViewModelCollection.CollectionChanged += this.InternalDataPointViewModelsCollectionChanged;
          // Called directly once as well, because building the collection raises no change event
          // on this handler.
          this.AddLiveTimeFilterProperties();
          // Only tries a selection when the pre-selection provider holds at least one item.
          if (PreSelectionProvider.SelectedItems.Any())
          {
            TrySelectSingleDataPoint();
          }
        }
      }

      /// <summary>
      /// The device argument is ignored; the collection is always built for this list's
      /// PhysicalDevice.
      /// </summary>
      protected override ObservableCollection<IInternalDataPointViewModel> CreateDataPointViewModelCollection(IPhysicalDeviceModel device)
      {
        return this.collectionFactory.Create(this.PhysicalDevice);
      }

    /// <summary>
    /// Each serialized entity contributes only its Id. The producer copies those entities onto this
    /// device, and the ids of the copies become the new selection.
    /// </summary>
    protected override void CreateDataPoints(IList<ISerializedEntity> serializedServiceObjects)
    {
      var ids = this.dataPointProducer.CopyFrom(serializedServiceObjects.Select(serializedEntity => serializedEntity.Id), this.PhysicalDevice)
        .Select(dataPoint => dataPoint.Id);
      // ToArray enumerates the deferred Select once, so SelectDataPoints receives a fixed set of
      // ids.
      this.SelectDataPoints(ids.ToArray());
    }

    /// <summary>
    /// Keeps the base live filter properties and adds the localized type name, so filtering also
    /// reacts when that name changes.
    /// </summary>
    protected override void AddLiveTimeFilterProperties()
    {
      base.AddLiveTimeFilterProperties();
      this.AddLiveFilteringProperty("DataPointLocalization.TypeName");
    }

    #region Event handling
    /// <summary>
    /// Runs on every add, remove, replace or reset of the collection, whatever the change was.
    /// </summary>
    private void InternalDataPointViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
        AddLiveTimeFilterProperties();
      }
    #endregion
  }
}
