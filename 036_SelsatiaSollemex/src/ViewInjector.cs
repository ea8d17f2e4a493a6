/*
 * Places views into named Prism regions. Each public Insert method maps to one fixed region name
 * and forwards to InsertIntoRegion, which first empties the region through the region resetter and
 * then adds the view. The resetter skips listed regions other than MiddleRegion, so inserting into
 * TopRegion, TopRigth, PopUpRegionMessageService or PopUpRegionQuickNavigation adds the view
 * beside the views already there.
 */
namespace Selsatia.Sollemex
{
    using System.Windows.Controls;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IViewInjector = Selsatia.Sollemex.Core.Interfaces.IViewInjector;

    /// <summary>
    /// Provides possible insertion regions for the view.
    /// </summary>
    public class ViewInjector : IViewInjector
    {
        private readonly IRegionManagerWrapper regionManager;
        private readonly IRegionResetter regionResetter;

        public ViewInjector(IRegionManagerWrapper regionManager, IRegionResetter regionResetter)
        {
            this.regionResetter = regionResetter;
            this.regionManager = regionManager;
        }

        public void InsertIntoTopRightRegion(object view)
        {
            this.InsertIntoRegion(view, "TopRigth");
        }

        public void InsertTopRegion(object view)
        {
            this.InsertIntoRegion(view, "TopRegion");
        }

        public void InsertIntoPopUpRegion(object view)
        {
            this.InsertIntoRegion(view, "PopUpRegion");
        }

        public void InsertIntoPopUpRegionUndo(object view)
        {
            this.InsertIntoRegion(view, "PopUpRegionUndo");
        }

        public void InsertIntoPopUpRegionCommissioning(object view)
        {
            this.InsertIntoRegion(view, "PopUpRegionCommissioning");
        }

        public void InsertIntoPopUpRegionUpdate(object view)
        {
            this.InsertIntoRegion(view, "PopUpRegionUpdate");
        }

        public void InsertIntoPopUpRegionMessageService(UserControl view)
        {
            this.InsertIntoRegion(view, "PopUpRegionMessageService");
        }

        public void InsertIntoPopUpRegionQuickNavigation(UserControl view)
        {
            this.InsertIntoRegion(view, "PopUpRegionQuickNavigation");
        }

        public void InsertIntoMiddleRegion(object view)
        {
            this.InsertIntoRegion(view, "MiddleRegion");
        }

        public void InsertIntoUsersManagementUserListRegion(object view)
        {
            this.InsertIntoRegion(view, "UsersRegion");
        }

        public void InsertIntoUserManagementDetailsRegion(object view)
        {
            this.InsertIntoRegion(view, "UserManagementDetailsRegion");
        }

        public void InsertIntoOverlayRegion(object view)
        {
            this.InsertIntoRegion(view, "OverlayRegion");
        }

        public void InsertIntoRegion(object view, string regionName)
        {
            // Clearing comes first so that the new view is not removed along with the old ones;
            // old views leave through RemoveView, which disposes their view models.
            this.regionResetter.ClearViews(regionName);

            // When no region of this name is registered, the view is not added and no error is
            // raised.
            if (this.regionManager.Regions.ContainsRegionWithName(regionName))
            {
                this.regionManager.AddToRegion(regionName, view);
            }
        }
    }
}
