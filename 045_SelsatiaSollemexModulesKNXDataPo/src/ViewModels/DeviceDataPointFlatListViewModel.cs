#region Using

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Core.Ui.ViewModels.Events;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;

#endregion

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels
{
    /// <summary>
    /// ViewModel class for the flat representation of devicedatapoints
    /// </summary>
    public class DeviceDataPointFlatListViewModel: BigDataPointListViewModelBase<IDeviceDataPointViewModel>, IDeviceDataPointFlatListViewModel
    {
        private readonly IDeviceDataPointFlatListViewModelProducer _dataPointFlatListViewModelProducer;
        private readonly SubscriptionToken _closedToken;
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="physicalDeviceModel">the physical device the device datapoints belongs to</param>
        /// <param name="dataPointFlatListViewModelProducer">producer for viewmodels</param>
        /// <param name="selectionProvider">the model for the selection</param>
        /// <param name="dataPointOnlineMonitoringInformation">provides information on the online monitoring</param>
        /// <param name="gdsDeviceConnectionPool">the dsDeviceConnectionPool used to get values from the devices</param>
        /// <param name="resultNotifier">interface for publishing messages to the user</param>
        /// <param name="eventAggregator">used to send events over the module border</param>
        /// <param name="preSelectionProvider">selection provider stored before navigation</param>
        /// <param name="currentProjectProvider">provides information about the current project</param>
        /// <param name="selectionBuffer">Buffer to store values to emulate virtual scrolling</param>
        /// <param name="dataPointContext">Context for data point chooser</param>
        /// <param name="dataPointOnlineMonitoringService">Producer of individual datapoint monitors</param>
        public DeviceDataPointFlatListViewModel(IPhysicalDeviceModel physicalDeviceModel,
            IDeviceDataPointFlatListViewModelProducer dataPointFlatListViewModelProducer,
            ISelectionProvider<IDeviceDataPointViewModel> selectionProvider
            , IDataPointOnlineMonitoringInformation dataPointOnlineMonitoringInformation
            , IStatefulConnectionPool gdsDeviceConnectionPool, IAsyncResultNotifier resultNotifier,
            IEventAggregator eventAggregator, ISelectionProvider<IDataPointModel> preSelectionProvider,
            ICurrentProjectProvider currentProjectProvider,
            IFocusSelectionBuffer selectionBuffer,
            IDataPointContext dataPointContext, IDataPointOnlineMonitoringService dataPointOnlineMonitoringService)
            : base(physicalDeviceModel, selectionProvider, eventAggregator, currentProjectProvider,
                dataPointOnlineMonitoringInformation, gdsDeviceConnectionPool, resultNotifier,
                preSelectionProvider, selectionBuffer, dataPointContext, dataPointOnlineMonitoringService)
        {
            _dataPointFlatListViewModelProducer = dataPointFlatListViewModelProducer;
            // The subscription token is kept so ProjectClosed can end this subscription once the
            // collection is torn down.
            _closedToken = EventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(ProjectClosed);
        }

        public IDeviceDataPointViewModel ItemInView
        {
            get { return Get<IDeviceDataPointViewModel>(nameof(ItemInView)); }
            set { Set(value, nameof(ItemInView)); }
        }

        /// <summary>
        /// Clipboard format string used for Copy/Paste operation
        /// </summary>
        protected override string ClipboardFormatString => "DeviceDataPointUris";

        #endregion

        #region Public Methods

        /// <summary>
        /// loads all device datapoints of the device and sets them to the view model
        /// </summary>
        public override void LoadDataContext()
        {
            // Runs only once per open project: a second call finds the collection already built
            // and does nothing, so handlers and observers are not attached twice.
            if (ProjectProvider.IsProjectOpen() && DataPointViewModelCollection == null)
            {
                DataPointViewModelCollection = CreateDataPointViewModelCollection(PhysicalDevice);
                // Items added or removed later need the live filter properties registered again,
                // so the handler re-runs AddLiveTimeFilterProperties on every change.
                DataPointViewModelCollection.CollectionChanged +=
                    DataPointViewModelCollectionCollectionChanged;

                AddLiveTimeFilterProperties();
                ShowBusyIndicator = false;

                // A data point chosen before navigation is selected only once the collection
                // exists; with nothing preselected the selection stays as it is.
                if (PreSelectionProvider.SelectedItems.Any())
                {
                    TrySelectSingleDataPoint();
                }

                // Distinct gives one pair of observers per channel even when many data points
                // share it, so each name or visibility change publishes a single refresh event.
                foreach (var channel in DataPointViewModelCollection.Select(dp => dp.ParentChannel).Distinct())
                {
                    PropertyObserverFactory
                        .CreateStatic(channel, () => channel.EntityName, _ => PublishEvent(channel), false)
                        .Register(this);
                    PropertyObserverFactory
                        .CreateStatic(channel, () => channel.Visible, _ => PublishEvent(channel), false)
                        .Register(this);
                }

                // Called a second time after the channel observers are registered; the same
                // registration also runs from the collection-changed handler.
                AddLiveTimeFilterProperties();
            }
        }


        #endregion
        #region Private Methods

        /// <summary>
        /// Creates a collection of device datapoint view models
        /// </summary>
        /// <param name="device">the device containing the devicedatapoints</param>
        /// <returns>created collection of IDeviceDataPointViewModel</returns>
        protected override ObservableCollection<IDeviceDataPointViewModel> CreateDataPointViewModelCollection(
            IPhysicalDeviceModel device)
        {
            // The device argument is not used; the producer is always given the PhysicalDevice
            // property.
            return _dataPointFlatListViewModelProducer.Create(PhysicalDevice);
        }
        protected override void AddLiveTimeFilterProperties()
        {
            base.AddLiveTimeFilterProperties();
            // Adds the nested path ParentChannel.Enabled so that the live filter re-evaluates rows
            // when a channel is enabled or disabled.
            AddLiveFilteringProperty(nameof(IDeviceDataPointViewModel.ParentChannel) + "." + nameof(IChannelModel.Enabled));
        }

        private void DataPointViewModelCollectionCollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            AddLiveTimeFilterProperties();
        }
        private void PublishEvent(object obj)
        {
            EventAggregator
                .GetEvent<DeviceDatapointRefreshEvent>()
                .Publish(new SelsatiaEventArgs { Any = obj });
        }

        private void ProjectClosed(SelsatiaEventArgs obj)
        {
            // Teardown runs only if LoadDataContext built the collection; before that nothing is
            // unsubscribed or disposed.
            if (DataPointViewModelCollection != null)
            {
                DataPointViewModelCollection.CollectionChanged -=
                    DataPointViewModelCollectionCollectionChanged;
                // The subscription is removed before Dispose, so a later close event does not call
                // back into a disposed view model.
                _closedToken.Dispose();
                Dispose();
            }
        }
        #endregion
    }
}
