/*
 * Shows a physical device's data points as one flat, filterable list. The injected producer builds
 * the list, and most other dependencies are passed straight to the base list view model.
 * LoadDataContext fills the list at most once, and only while a project is open. On that load it
 * registers live-filtering paths, hides the busy indicator and applies any pre-selection. It also
 * watches each loaded data point's DisplayChannelName and publishes a DeviceDatapointRefreshEvent
 * carrying that point's parent channel. Creating data points from serialized entities is not
 * supported here.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.GdsApi;
    using Selsatia.Sollemex.Core.Ui.Interfaces;
    using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
    using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;

    using Prism.Events;
    using IDeviceDataPointViewModel = Selsatia.Sollemex.Core.Contracts.DataPoints.IDeviceDataPointViewModel;
    using IDeviceDataPointFlatListViewModelProducer = Selsatia.Sollemex.Core.Contracts.DataPoints.IDeviceDataPointFlatListViewModelProducer;
    using Selsatia.Sollemex.Core.Ui.ViewModels.Events;

    public class DeviceDataPointFlatListViewModel : BigDataPointListViewModelBase<IDeviceDataPointViewModel>, IDeviceDataPointFlatListViewModel
    {
        /// <summary>
        /// Builds the observable data point collection. It is the only dependency this class keeps
        /// for itself.
        /// </summary>
        private readonly IDeviceDataPointFlatListViewModelProducer dataPointFlatListViewModelProducer;
        /// <summary>
        /// Several base dependencies are passed as null and the base factory delegate returns null,
        /// so the base can only use what is supplied here.
        /// </summary>
        public DeviceDataPointFlatListViewModel(IPhysicalDeviceModel physicalDeviceModel,
            IDeviceDataPointFlatListViewModelProducer dataPointFlatListViewModelProducer,
            Contracts.ISelectionProvider<IDeviceDataPointViewModel> selectionProvider,
            IDataPointOnlineMonitoringInformation dataPointOnlineMonitoringInformation,
            IStatefulConnectionPool gdsDeviceConnectionPool,
            IAsyncResultNotifier resultNotifier,
            IEventAggregator eventAggregator, Contracts.ISelectionProvider<IDataPointModel> preSelectionProvider, ICurrentProjectProvider currentProjectProvider, IFocusSelectionBuffer selectionBuffer, IDataPointContext dataPointContext)
            : base(physicalDeviceModel, () => null, selectionProvider, null, null, eventAggregator, null, null, currentProjectProvider, dataPointOnlineMonitoringInformation, gdsDeviceConnectionPool, resultNotifier, preSelectionProvider, selectionBuffer, dataPointContext, null)

        {
            this.dataPointFlatListViewModelProducer = dataPointFlatListViewModelProducer;
        }

        public IDeviceDataPointViewModel ItemInView
        {
            get
            {
                return this.Get<IDeviceDataPointViewModel>();
            }

            set
            {
                this.Set(value);
            }
        }

        protected override string ClipboardFormatString => "DeviceDataPointUris";

        public override void LoadDataContext()
        {
            // The null check makes loading happen once per instance, so a later call is a no-op.
            // Without an open project nothing loads and the busy indicator is left as it was.
            if (ProjectProvider.IsProjectOpen() && this.DataPointViewModelCollection == null)
            {
                this.DataPointViewModelCollection = this.CreateDataPointViewModelCollection(this.PhysicalDevice);
                // Every later add, remove or reset of the collection registers the live-filtering
                // properties again through this handler.
                this.DataPointViewModelCollection.CollectionChanged += this.DataPointViewModelCollectionCollectionChanged;
                this.AddLiveTimeFilterProperties();

                this.ShowBusyIndicator = false;

                // A pre-selection is applied only when the pre-selection provider holds at least
                // one item.
                if (this.PreSelectionProvider.SelectedItems.Any())
                {
                    this.TrySelectSingleDataPoint();
                }
                // Each data point present at this moment gets an observer that publishes a refresh
                // event with its ParentChannel when DisplayChannelName changes. The observer is
                // registered against this view model.
                this.DataPointViewModelCollection.ForEach(
               datapointDp => PropertyObserverFactory
                   .CreateStatic(datapointDp, () => datapointDp.DisplayChannelName, _ => {
                       this.PublishEvent(datapointDp.ParentChannel);
                   })
                   .Register(this));
            }
        }
        /// <summary>
        /// Delegates to the injected producer for the view model's own PhysicalDevice.
        /// </summary>
        protected override ObservableCollection<IDeviceDataPointViewModel> CreateDataPointViewModelCollection(IPhysicalDeviceModel device)
        {
            return this.dataPointFlatListViewModelProducer.Create(this.PhysicalDevice);
        }

        /// <summary>
        /// Any call throws NotSupportedException, so base logic that creates data points from
        /// serialized entities cannot be used with this list.
        /// </summary>
        protected override void CreateDataPoints(IList<ISerializedEntity> serializedServiceObjects)
        {
            throw new NotSupportedException("cannot manually create device datapoints");
        }

        /// <summary>
        /// Registers three property paths that the filtered view watches: the model's EntityName,
        /// the parent channel's Enabled flag and the localization TypeName. For example, the second
        /// path is built from the resolved names as "ParentChannel.Enabled".
        /// </summary>
        private void AddLiveTimeFilterProperties()
        {
            this.AddLiveFilteringProperty("DataPointModel." + PropertyNameResolver.GetPropertyName<IDataPointModel>(dpm => dpm.EntityName));
            this.AddLiveFilteringProperty(
                PropertyNameResolver.GetPropertyName<IDeviceDataPointViewModel>(ddpvm => ddpvm.ParentChannel) + "." +
                PropertyNameResolver.GetPropertyName<IChannelModel>(cm => cm.Enabled));

            this.AddLiveFilteringProperty("DataPointLocalization.TypeName");
        }

        private void DataPointViewModelCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.AddLiveTimeFilterProperties();
        }

        /// <summary>
        /// The object is wrapped in SelsatiaEventArgs.Any so subscribers receive it unchanged.
        /// </summary>
        private void PublishEvent(object obj)
        {
            this.EventAggregator.GetEvent<DeviceDatapointRefreshEvent>().Publish(new SelsatiaEventArgs() { Any = obj });
        }
    }
}
