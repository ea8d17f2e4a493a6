/*
 * Places a view into a named Prism region so that it replaces whatever the region held. Each
 * Insert method only fixes a region name and forwards to InsertIntoRegion. InsertIntoRegion first
 * clears the region through the shared region resetter, which disposes the old views' view models.
 * It then adds the new view.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.Regions;

namespace Selsatia.Sollemex
{
    public class ViewInjector : IViewInjector
    {
        private readonly IRegionManager regionManager;
        private IRegionResetter regionResetter;

        public ViewInjector(IRegionManager regionManager, IRegionResetter regionResetter)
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

        public void InsertIntoPopUpRegionMessageService(UserControl view)
        {
            this.InsertIntoRegion(view, "PopUpRegionMessageService");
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

        public void InsertIntoBottomRegion(object view)
        {
            this.InsertIntoRegion(view, "HeaderRegion");
        }

        [System.Obsolete("used in test only")]
        public void InsertIntoUndoRedoButtonControlRegion(object view)
        {
            this.InsertIntoRegion(view, "UndoRedoButtonControlRegion");
        }

        public void InsertIntoBuildingSideBarRegion(object view)
        {
            this.InsertIntoRegion(view, "BuildingSideBarRegion");
        }

        public void InsertIntoBuildingZoomRegion(object view)
        {
            this.InsertIntoRegion(view, "BuildingZoomView");
        }

        public void InsertIntoOverlayRegion(object view)
        {
            this.InsertIntoRegion(view, "OverlayRegion");
        }

        /// <summary>
        /// Clearing comes before adding, so a region filled this way holds at most the one new
        /// view. The old views' view models are disposed first.
        /// </summary>
        public void InsertIntoRegion(object view, string regionName)
        {
            this.regionResetter.ClearViews(regionName);
            // An unregistered region is skipped silently: the clear is also a no-op for it, and
            // the view is not added anywhere.
            if (this.regionManager.Regions.ContainsRegionWithName(regionName))
            {
                this.regionManager.AddToRegion(regionName, view);
            }
        }
    }
}
