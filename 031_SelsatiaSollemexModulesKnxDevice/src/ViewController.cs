/*
 * Creates the no-selection and multiple-selection sidebar views through the generic factory and
 * injects them, or any details view passed in, into a sidebar region. With no region name, the
 * view goes to "KnxContainerSideBarRegion", the name KnxTileContainerViewModelIncarnator gives its
 * container's sidebar.
 */
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
using Selsatia.Sollemex.Modules.KnxDevices.View;
using Selsatia.Sollemex.Universal.Interfaces;
using IViewController = Selsatia.Sollemex.Modules.KnxDevices.Interfaces.IViewController;
using IViewInjector = Selsatia.Sollemex.Core.Interfaces.IViewInjector;

namespace Selsatia.Sollemex.Modules.KnxDevices
{
    public class ViewController : IViewController
    {
        private readonly IViewInjector viewInjector;
        private readonly IGenericFactory genericFactory;

        public ViewController(IViewInjector viewInjector, IGenericFactory genericFactory)
        {
            this.viewInjector = viewInjector;
            this.genericFactory = genericFactory;
        }

        public void ShowDeviceSideBarHint(string regionName = null)
        {
            ShowDeviceSideBar(genericFactory.Create<KnxSidebarNoSelection>(), regionName);
        }

        public void ShowMultipleSelection(string regionName = null)
        {
            ShowDeviceSideBar(genericFactory.Create<BuildingSidebarMultipleSelection>(), regionName);
        }

        public void ShowDeviceSideBar(object getDetailsView, string regionName = null)
        {
            // Only null selects the default region; an empty string is passed through unchanged.
            viewInjector.InsertIntoRegion(getDetailsView, regionName ?? "KnxContainerSideBarRegion");
        }
    }
}
