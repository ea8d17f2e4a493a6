/*
 * Internal data point list for the small host, with Prio 20 and settings keys starting with
 * "LogicEditor.SmallInternalDataPointList." plus Context. Its Name and Type columns persist their
 * width and display index, and items are built by the injected collection factory.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.InternalDataPoints
{
    using System.Windows.Data;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints;
    using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Core.Contracts;

    public class SmallInternalDataPointListViewModel : DataPointListViewModelBase
    {
        private int prio;

        public SmallInternalDataPointListViewModel(IInternalDataPointViewModelCollectionFactory collectionFactory, IViewSettingsRepository viewSettingsRepository, IDevicesCollectionProvider allDevicesProvider, bool isSelectionPersistent = true, string context = "") 
            : base(viewSettingsRepository, allDevicesProvider, isSelectionPersistent, context)
        {
            // With Context "" the Name width key is
            // "LogicEditor.SmallInternalDataPointList.Name.Width".
            this.NameColumn = new SmallListColumnViewModel(this.Prefix + "Name.", this.ViewSettingsRepository);
            this.TypeColumn = new SmallListColumnViewModel(this.Prefix + "Type.", this.ViewSettingsRepository);
            // 20 sorts this list before the device list at 30 in the host.
            this.prio = 20;
            // The factory's Create method is used directly as the creator for each device model.
            this.DataPointViewModelCreator = collectionFactory.Create;
        }
        
        public SmallListColumnViewModel TypeColumn { get; set; }

        public SmallListColumnViewModel NameColumn { get; set; }
                
        public override string Header
        {
            get { return Resources.SmallInternalDataPointsHeader; }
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

        public sealed override string Prefix
        {
            get { return "LogicEditor.SmallInternalDataPointList." + this.Context; }
        }

        protected override void AddAdditionalLiveFilteringProperties(ListCollectionView collectionView)
        {
            // With live filtering on, a change of this localized type string on an item
            // re-evaluates the filter for it.
            collectionView.LiveFilteringProperties.Add("SelectedLocalizedDatapointtypeString");
        }
    }
}
