namespace Selsatia.Sollemex
{
    using System.Windows.Controls;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Microsoft.Practices.Prism.Regions;

    /// <summary>
    /// The view injector.
    /// </summary>
    public class ViewInjector : IViewInjector
    {
        /// <summary>
        /// The _region manager.
        /// </summary>
        private readonly IRegionManager regionManager;

        /// <summary>
        /// Clears a region before each insert, so every region holds at most the one view injected
        /// last.
        /// </summary>
        private IRegionResetter regionResetter;

        public ViewInjector(IRegionManager regionManager, IRegionResetter regionResetter)
        {
            this.regionResetter = regionResetter;
            this.regionManager = regionManager;
        }

        /// <summary>
        /// The insert into top right region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoTopRightRegion(object view)
        {
            InsertIntoRegion(view, "TopRigth");
        }

        /// <summary>
        /// The insert top region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertTopRegion(object view)
        {
            InsertIntoRegion(view, "TopRegion");
        }

        /// <summary>
        /// The insert into pop up region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoPopUpRegion(object view)
        {
            InsertIntoRegion(view, "PopUpRegion");
        }

        /// <summary>
        /// The insert into pop up region undo.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoPopUpRegionUndo(object view)
        {
            InsertIntoRegion(view, "PopUpRegionUndo");
        }

        /// <summary>
        /// The insert into pop up region message service.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoPopUpRegionMessageService(UserControl view)
        {
            InsertIntoRegion(view, "PopUpRegionMessageService");
        }

        /// <summary>
        /// The insert into middle region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoMiddleRegion(object view)
        {
            InsertIntoRegion(view, "MiddleRegion");
        }

        /// <summary>
        /// The insert into users management user list region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoUsersManagementUserListRegion(object view)
        {
            InsertIntoRegion(view, "UsersRegion");
        }

        /// <summary>
        /// The insert into user management details region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoUserManagementDetailsRegion(object view)
        {
            InsertIntoRegion(view, "UserManagementDetailsRegion");
        }

        /// <summary>
        /// The insert into bottom region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoBottomRegion(object view)
        {
            // Despite the method name, this inserts into HeaderRegion.
            InsertIntoRegion(view, "HeaderRegion");
        }

        /// <summary>
        /// The insert into undo redo button control region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoUndoRedoButtonControlRegion(object view)
        {
            InsertIntoRegion(view, "UndoRedoButtonControlRegion");
        }

        /// <summary>
        /// The insert into undo region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoUndoRegion(object view)
        {
            InsertIntoRegion(view, "UndoHistoryRegion");
        }

        /// <summary>
        /// The insert into building side bar region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoBuildingSideBarRegion(object view)
        {
            InsertIntoRegion(view, "BuildingSideBarRegion");
        }

        public void InsertIntoBuildingZoomRegion(object view)
        {
            InsertIntoRegion(view, "BuildingZoomView");
        }

        public void InsertIntoOverlayRegion(object view)
        {
            InsertIntoRegion(view, "OverlayRegion");
        }

        /// <summary>
        /// The insert into region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        /// <param name="regionName">
        /// The region name.
        /// </param>
        public void InsertIntoRegion(object view, string regionName)
        {
            // Clearing comes before the existence check; ClearViews also returns without effect
            // for unknown region names.
            this.regionResetter.ClearViews(regionName);

            // When no region is registered under the name, the view is dropped silently rather
            // than added.
            if (!this.regionManager.Regions.ContainsRegionWithName(regionName))
            {
                return;
            }

            this.regionManager.AddToRegion(regionName, view);
        }
    }
}
