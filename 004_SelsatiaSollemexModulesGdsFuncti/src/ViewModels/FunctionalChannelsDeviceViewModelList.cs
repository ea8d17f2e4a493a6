/*
 * Keeps one device view model for each physical device and shows them through a filtered, sorted
 * default collection view. Only devices that have a subdevice with the PTM or SceneModule
 * application type pass the filter. The view is sorted by name in ascending order. After sorting,
 * the first visible device is marked as selected in the tree.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal.Helper;
using System.ComponentModel;
using System.Linq.Expressions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Collections;
using System.Linq;
using System.Windows.Data;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class FunctionalChannelsDeviceViewModelList
        : Core.Contracts.ViewModelCollection<IPhysicalDeviceModel, FunctionalItemDeviceViewModel>, IFunctionalChannelsDeviceViewModelList
    {
        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        public FunctionalChannelsDeviceViewModelList(
            IViewModelCreator<IPhysicalDeviceModel, FunctionalItemDeviceViewModel> viewModelFactory,
            IDevicesCollectionProvider allDevicesCollectionProvider) :
            base(allDevicesCollectionProvider.GetAllPhysicalDevices(),
                 viewModelFactory)
        {
            // The observer watches the same all-devices source that is passed to the base
            // constructor. Adding and removing view models therefore follows that source, using
            // the same factory.
            SetObserver(new Core.Contracts.CollectionObserver<IPhysicalDeviceModel, FunctionalItemDeviceViewModel>(allDevicesCollectionProvider.GetAllPhysicalDevices(),
                this,
                viewModelFactory));

            devicesCollectionProvider = allDevicesCollectionProvider;
            var collectionView = (ListCollectionView) CollectionViewSource.GetDefaultView(this);
            // Live filtering re-runs the filter when item properties change, not only when items
            // are added or removed.
            collectionView.IsLiveFiltering = true;
            collectionView.Filter = Filter;
            var sortDescriptionCollection = collectionView.SortDescriptions;
            var parameter = Expression.Parameter(typeof(FunctionalItemViewModelBase), "vm");
            // The sort property name comes from an expression over the Name getter of the base
            // view model, so the sort follows that member rather than a typed literal.
            var expressionBody = Expression.Property(parameter, typeof(FunctionalItemViewModelBase).GetMethod("get_Name"));
            var sortExpression = Expression.Lambda<System.Func<FunctionalItemViewModelBase, object>>(expressionBody, parameter);
            sortDescriptionCollection.Add(new SortDescription(PropertyNameResolver.GetPropertyName(sortExpression),
                ListSortDirection.Ascending));
            // The view is read after the filter and sort are set, so index 0 is the first device
            // by name among the devices that pass the filter. An empty view selects nothing.
            if (collectionView.Count > 0)
            {
                var viewModel = collectionView.GetItemAt(0) as FunctionalItemDeviceViewModel;
                if (viewModel != null)
                {
                    viewModel.IsTreeItemSelected = true;
                }
            }
        }

        /// <summary>
        /// Items that are not device view models are rejected. A device is kept if any of its
        /// subdevices carries either application type. A device with no subdevices is rejected.
        /// </summary>
        private bool Filter(object functionalItemDeviceViewModel)
        {
            if (functionalItemDeviceViewModel is FunctionalItemDeviceViewModel deviceViewModel)
            {
                var deviceModel = deviceViewModel.Model;
                var subdevices = devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(deviceModel);
                if (subdevices.Any(sd => sd.ApplicationTypes.Contains(ApplicationType.PTM) ||
                                         sd.ApplicationTypes.Contains(ApplicationType.SceneModule)))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
