/*
 * Small list view model of KNX data points built on the shared data point list base. It creates
 * four column view models whose settings keys sit under a context-specific prefix, starts at
 * priority 10, and swaps in a KNX factory so each row shows one data point instead of a whole
 * device. It also registers two property paths for live filtering, so the filtered view updates
 * when they change on an item.
 */
using System;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Properties;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints
{
    public class KnxDataPointSmallListViewModel : DataPointListViewModelBase
    {
        private int prio;

        public KnxDataPointSmallListViewModel(IKnxDataPointViewModelCollectionFactory knxDataPointViewModelFactory, IViewSettingsRepository viewSettingsRepository, IDevicesCollectionProvider allDevicesProvider, bool isSelectionPersistent = true, string context = ""): base(viewSettingsRepository, allDevicesProvider, isSelectionPersistent, context)
        {
            // The check runs after the base constructor has already received the repository; a
            // null still ends in ArgumentNullException.
            if (viewSettingsRepository == null)
                throw new ArgumentNullException("viewSettingsRepository");

            // Prefix is read here inside the constructor, so with context "Main" the write key is
            // "LogicEditor.KnxDataPointSmallList.MainWrite.", with no separator between context
            // and column name; an empty context gives "LogicEditor.KnxDataPointSmallList.Write.".
            WriteColumn = new SmallListColumnViewModel(Prefix + "Write.", ViewSettingsRepository);
            ReadColumn = new SmallListColumnViewModel(Prefix + "Read.", ViewSettingsRepository);
            NameColumn = new SmallListColumnViewModel(Prefix + "Name.", ViewSettingsRepository);
            TypeColumn = new SmallListColumnViewModel(Prefix + "Type.", ViewSettingsRepository);

            // Set through the field, not through the Prio setter; a derived class can change it
            // later through the protected setter.
            prio = 10;

            //Create a DataPoint ViewModel in a specialized manner: a row will show one data point instead of all data points of a device.
            //To do that, we need to use a different IDataPointViewModelCollectionFactory that has a different way of creating the ViewModel
            DataPointViewModelCreator = knxDataPointViewModelFactory.CreateDataPointViewModelCollection;
        }

        public override string Header
        {
            get
            {
                return Properties.Resources.SmallKnxDataPointListHeader;
            }
        }

        /// <summary>
        /// The priority is a plain int, 10 unless changed through the protected setter.
        /// </summary>
        public override int Prio
        {
            get { return prio; }
            protected set { prio = value; }
        }

        public SmallListColumnViewModel WriteColumn { get; private set; }

        public SmallListColumnViewModel ReadColumn { get; private set; }

        public SmallListColumnViewModel NameColumn { get; private set; }

        public SmallListColumnViewModel TypeColumn { get; private set; }

        public IGroupAddressStyleObserver WriteGroupAddressStyledValue { get; protected set; }

        /// <summary>
        /// Sealed because the constructor calls it to build the column keys; the value depends only
        /// on Context.
        /// </summary>
        public sealed override string Prefix 
        {
            get { return "LogicEditor.KnxDataPointSmallList." + Context; }
        }

        /// <summary>
        /// Live filtering makes the collection view re-run its filter when these paths change on an
        /// item, not only when items are added or removed; the paths are strings, so a rename on
        /// the item type would silently stop the refiltering.
        /// </summary>
        protected override void AddAdditionalLiveFilteringProperties(ListCollectionView collectionView)
        {
            collectionView.LiveFilteringProperties.Add("SelectedKnxDptString");
            collectionView.LiveFilteringProperties.Add("Model.DataPointTypeUrn");
        }
    }
}
