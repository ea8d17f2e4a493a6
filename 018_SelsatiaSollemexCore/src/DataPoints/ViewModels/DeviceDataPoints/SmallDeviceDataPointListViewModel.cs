/*
 * Builds the compact device data-point list. Its four columns save their layout under keys built
 * from Prefix, so each Context keeps its own column settings. Its priority is 30. It gives the
 * base class a creator that turns a device model into list items through the injected producer.
 */
using System.Windows.Data;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.ViewModels.SensorDataPoints;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.DeviceDataPoints
{
    public class SmallDeviceDataPointListViewModel : DataPointListViewModelBase
    {
        /// <summary>
        /// Backing value for Prio. It starts at 30 in the constructor and can be changed through
        /// the protected setter.
        /// </summary>
        private int prio;

        public SmallDeviceDataPointListViewModel(IDeviceDataPointFlatListViewModelProducer dataPointFlatListViewModelProducer, IViewSettingsRepository viewSettingsRepository, IAllDevicesCollectionProvider allDevicesProvider, bool isSelectionPersistent = true, string context = "")
            : base(viewSettingsRepository, allDevicesProvider, isSelectionPersistent, context)
        {
            // Device and Channel use the repository passed to the constructor, while Name and Type
            // use the inherited ViewSettingsRepository property.
            DeviceColumn = new SmallListColumnViewModel(string.Format("{0}.{1}.", Prefix, "Device"), viewSettingsRepository);
            ChannelColumn = new SmallListColumnViewModel(string.Format("{0}.{1}.", Prefix, "Channel"), viewSettingsRepository);
            // With an empty context, this column's width key is
            // "LogicEditor.SmallDeviceDataPointList.Name.Width".
            NameColumn = new SmallListColumnViewModel(Prefix + "Name.", ViewSettingsRepository);
            TypeColumn = new SmallListColumnViewModel(Prefix + "Type.", ViewSettingsRepository);
            prio = 30;
            // The producer receives each device model together with this list instance.
            DataPointViewModelCreator = deviceModel => dataPointFlatListViewModelProducer.Create(deviceModel, this);
        }

        public SmallListColumnViewModel TypeColumn { get; set; }

        public SmallListColumnViewModel NameColumn { get; set; }

        /// <summary>
        /// "new" hides the inherited DeviceColumn, so code that holds this object as the base type
        /// still sees the base member, not this column.
        /// </summary>
        public new SmallListColumnViewModel DeviceColumn { get; private set; }

        public SmallListColumnViewModel ChannelColumn { get; private set; }

        public override string Header
        {
            get { return Resource.SmallDeviceDataPointHeader; }
        }

        public override int Prio
        {
            get { return prio; }
            protected set { prio = value; }
        }

        public sealed override string Prefix
        {
            get { return "LogicEditor.SmallDeviceDataPointList." + Context; }
        }

        protected override void AddAdditionalLiveFilteringProperties(ListCollectionView collectionView)
        {
            // Listing DataPointType lets the ListCollectionView re-filter an item when that
            // property changes, as long as live filtering is on.
            collectionView.LiveFilteringProperties.Add("DataPointType");
        }
    }
}
