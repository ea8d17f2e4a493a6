/*
 * Registers three views with Prism regions when the module initializes. Two are search buttons
 * built through the Autofac container, and the third is the device package management view, given
 * by type. Each search button resolves a view model with a named "content" parameter. That
 * instance is then passed as a typed parameter to the user control, so the control is bound to
 * exactly that view model.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.ViewModel;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.View;
using Selsatia.Sollemex.Universal.Interfaces;
using log4net;
using Prism.Modularity;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice
{
    public class SelsatiaDeviceModule : IModule
    {
        private readonly IRegionManagerWrapper regionManager;
        private readonly IComponentContext container;

        public SelsatiaDeviceModule(IRegionManagerWrapper regionManager, IComponentContext container)
        {
            this.regionManager = regionManager;
            this.container = container;
        }

        public void Initialize()    
        {
            // The delegate is invoked when the region asks for the view, so resolution happens
            // then rather than in Initialize.
            regionManager.RegisterViewWithRegion("FirmwareUpdateViewSearchButton", () =>
            {
                var searchButtonViewModel = container.Resolve<ISearchButtonViewModel>(new NamedParameter("content", Selsatia.Sollemex.Resources.Resources.SearchDevices));
                return container.Resolve<ISearchButtonUserControl>(new TypedParameter(typeof(ISearchButtonViewModel), searchButtonViewModel));
            });

            regionManager.RegisterViewWithRegion("DeviceLibrarySearchButton", () =>
            {
                // Null content, unlike the firmware update button's localized search text.
                var searchButtonViewModel = container.Resolve<ISearchButtonViewModel>(new NamedParameter("content", null));
                return container.Resolve<ISearchButtonUserControl>(new TypedParameter(typeof(ISearchButtonViewModel), searchButtonViewModel));
            });        

            regionManager.RegisterViewWithRegion("DevicePackageRegion", typeof(DevicePackageManagement));
        }
    }
}
