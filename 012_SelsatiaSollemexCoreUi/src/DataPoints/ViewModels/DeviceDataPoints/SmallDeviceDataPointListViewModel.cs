/*
 * Device data point list for the small host, with Prio 30 and settings keys starting with
 * "LogicEditor.SmallDeviceDataPointList." plus Context. Four columns persist their width and
 * display index under those keys, and list items are produced per device model by the injected
 * producer.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints
{
    using System.Windows.Data;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;

    public class SmallDeviceDataPointListViewModel : DataPointListViewModelBase
    {
        private int prio;
        
        public SmallDeviceDataPointListViewModel(IDeviceDataPointFlatListViewModelProducer dataPointFlatListViewModelProducer, IViewSettingsRepository viewSettingsRepository, IDevicesCollectionProvider allDevicesProvider, bool isSelectionPersistent = true, string context = "")
            : base(viewSettingsRepository, allDevicesProvider, isSelectionPersistent, context)
        {
            // Device and Channel keys use a format that adds a dot, so with Context "" the Device
            // width key is "LogicEditor.SmallDeviceDataPointList..Device.Width", while Name gives
            // "LogicEditor.SmallDeviceDataPointList.Name.Width"; changing either form orphans
            // stored widths.
            this.DeviceColumn = new SmallListColumnViewModel(string.Format("{0}.{1}.", this.Prefix, "Device"), viewSettingsRepository);
            this.ChannelColumn = new SmallListColumnViewModel(string.Format("{0}.{1}.", this.Prefix, "Channel"), viewSettingsRepository);
            this.NameColumn = new SmallListColumnViewModel(this.Prefix + "Name.", this.ViewSettingsRepository);
            this.TypeColumn = new SmallListColumnViewModel(this.Prefix + "Type." , this.ViewSettingsRepository);
            // 30 places this list after one with a lower Prio, such as the internal list at 20.
            this.prio = 30;

            // The base makes this list the selection provider of each created point.
            this.DataPointViewModelCreator = deviceModel => dataPointFlatListViewModelProducer.Create(deviceModel);
        }

        public SmallListColumnViewModel TypeColumn { get; set; }

        public SmallListColumnViewModel NameColumn { get; set; }

        public SmallListColumnViewModel DeviceColumn { get; private set; }

        public SmallListColumnViewModel ChannelColumn { get; private set; }

        public override string Header
        {
            get { return Resources.SmallDeviceDataPointHeader; }
        }

        public override int Prio
        {
            get
            {
                return this.prio;
            }

            protected set
            {
                this.prio = value;
            }
        }

        /// <summary>
        /// Sealed, so the value read by the constructor depends only on Context, which the base
        /// constructor sets first.
        /// </summary>
        public sealed override string Prefix
        {
            get { return "LogicEditor.SmallDeviceDataPointList." + this.Context; }
        }

        /// <summary>
        /// With live filtering on, a change of DataPointType on an item re-evaluates the filter for
        /// it.
        /// </summary>
        protected override void AddAdditionalLiveFilteringProperties(ListCollectionView collectionView)
        {
            collectionView.LiveFilteringProperties.Add("DataPointType");
        }
    }
}
