/*
 * List view model for internal data points in the small list, with name and type columns, a fixed
 * header, priority 20 and a settings prefix built from the context. Its view models come from the
 * collection factory, whose Create method is stored as DataPointViewModelCreator, and the
 * localized type string is added to live filtering.
 */
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.DataPoints.ViewModels.DeviceDataPoints;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.InternalDataPoints
{
    public class SmallInternalDataPointListViewModel : DataPointListViewModelBase
    {
        private int prio;

        public SmallInternalDataPointListViewModel(
            IInternalDataPointViewModelCollectionFactory collectionFactory,
            IViewSettingsRepository viewSettingsRepository,
            IAllDevicesCollectionProvider allDevicesProvider,
            bool isSelectionPersistent = true,
            string context = "")
            : base(viewSettingsRepository, allDevicesProvider, isSelectionPersistent, context)
        {
            // Column setting keys start with Prefix. For example, context "A" gives
            // "LogicEditor.SmallInternalDataPointList.AName.", and the default empty context gives
            // "LogicEditor.SmallInternalDataPointList.Name.". Prefix is sealed, so this call in
            // the constructor cannot reach a subclass override.
            NameColumn = new SmallListColumnViewModel(Prefix + "Name.", ViewSettingsRepository);
            TypeColumn = new SmallListColumnViewModel(Prefix + "Type.", ViewSettingsRepository);
            prio = 20;
            // Only the method is stored; no collection is built here.
            DataPointViewModelCreator = collectionFactory.Create;
        }

        public SmallListColumnViewModel TypeColumn { get; set; }
        public SmallListColumnViewModel NameColumn { get; set; }

        public override string Header
        {
            get
            {
                return Resource.SmallInternalDataPointsHeader;
            }
        }

        public override int Prio
        {
            get
            {
                return prio;
            }
            protected set
            {
                prio = value;
            }
        }

        /// <summary>
        /// Context comes from the base constructor, so the prefix is fixed per instance once built.
        /// </summary>
        public sealed override string Prefix
        {
            get
            {
                return "LogicEditor.SmallInternalDataPointList." + Context;
            }
        }

        protected override void AddAdditionalLiveFilteringProperties(System.Windows.Data.ListCollectionView collectionView)
        {
            // Once live filtering is on, the view re-checks its filter when this property changes
            // on an item, so a changed type string updates visibility without a manual refresh.
            collectionView.LiveFilteringProperties.Add("SelectedLocalizedDatapointtypeString");
        }
    }
}
