/*
 * Device counterpart of the component navigation handling, built on a base incarnator that
 * receives a view model factory and the object cache. On arrival it resolves the sidebar and
 * header region names from navigation parameters or defaults. It then looks up the device by the
 * Id in the URI and navigates the sidebar to the device sidebar view before deferring to the base.
 * On leaving it clears the default and the resolved header regions, then defers to the base.
 */
using System;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Extensions;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Ui.Navigation;
using Selsatia.Sollemex.Core.Ui.ViewModel.Navigation;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.Modules.SelsatiaDevice.View;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class DeviceNavigationViewModelIncarnator : ViewModelIncarnator<IDeviceNavigationViewModel, IDeviceModel>
    {

        /// <summary>
        /// Default region names; the two Key constants are the navigation parameter names that may
        /// override them.
        /// </summary>
        private const string KnxContentHeaderRegion = "KnxContentHeaderRegion";
        private const string KnxDeviceSideBarRegion = "KnxDeviceSideBarRegion";
        private const string KnxContentHeaderRegionKey = "HeaderContentRegion";
        private const string KnxDeviceSideBarRegionKey = "SideBarContentRegion";
        
        private readonly IRegionResetter regionResetter;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        /// <summary>
        /// Set by each OnNavigatedTo and read by OnNavigatedFrom to clear the same header region.
        /// </summary>
        private string contentHeaderRegion;

        public DeviceNavigationViewModelIncarnator(Func<IDeviceModel, IDeviceNavigationViewModel> createViewModel, IObjectCacheFacade objectCache
            , IRegionResetter regionResetter, INavigationRequestPerformer navigationRequestPerformer)
            : base(createViewModel, objectCache)
        {
            this.regionResetter = regionResetter;
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        #region Overrides of ViewModelIncarnator<IDeviceNavigationViewModel,IDeviceModel>

        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // When no header parameter was given, both calls target the same default region, so it
            // is cleared twice.
            regionResetter.ClearViews(KnxContentHeaderRegion);
            regionResetter.ClearViews(contentHeaderRegion);
            base.OnNavigatedFrom(navigationContext);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The sidebar name is not stored, so OnNavigatedFrom leaves the sidebar region
            // untouched.
            var regionName = GetRegionName(KnxDeviceSideBarRegionKey, navigationContext, KnxDeviceSideBarRegion);

            var selectedDevice = this.ObjectCache.GetModel<IDeviceModel>(navigationContext.Uri.GetIdObject());
            contentHeaderRegion = GetRegionName(KnxContentHeaderRegionKey, navigationContext, KnxContentHeaderRegion);
            // The sidebar navigation runs before the base class handles the navigation.
            ShowDeviceDetails(selectedDevice, regionName);
            base.OnNavigatedTo(navigationContext);
        }

        #endregion



        private void ShowDeviceDetails(IDeviceModel device, string regionName)
        {
            navigationRequestPerformer.PerformNavigation("SelsatiaDeviceSideBarView", regionName, device.Id, true);
            
        }
        /// <summary>
        /// Returns the parameter value for the key, or defaultValue when the key is absent or its
        /// value is empty, since FirstOrDefault then yields a pair with a null Value.
        /// </summary>
        private string GetRegionName(string regionName,NavigationContext navigationContext,string defaultValue)
        {
            var regionKey = navigationContext.Parameters.FirstOrDefault(m => m.Key == regionName);

            if (string.IsNullOrEmpty(regionKey.Value))
            {
                return defaultValue;
            }
            return regionKey.Value;
        }
    }
}
