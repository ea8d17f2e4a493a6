namespace Selsatia.Sollemex.Universal.Interfaces
{
    using System.Windows.Controls;


    /// <summary>
    /// Defines the ViewInjector
    /// </summary>
    public interface IViewInjector
    {
        /// <summary>
        /// Injects a view into the middle region of the container.
        /// </summary>
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertIntoMiddleRegion(object view);

        /// <summary>
        /// Injects a view into the top region of the container.
        /// </summary>
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertTopRegion(object view);

        /// <summary>
        /// Injects a view into the bottom region of the container.
        /// </summary>
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertIntoBottomRegion(object view);

        /// <summary>
        /// Injects a view into the undo-redo region of the container.
        /// </summary>
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertIntoUndoRedoButtonControlRegion(object view);

        /// <summary>
        /// Injects a view into the top right region of the container.
        /// </summary>
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertIntoTopRightRegion(object view);

        /// <summary>
        /// Injects a view into the pop up region of the container.
        /// </summary>
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertIntoPopUpRegion(object view);

        /// <summary>
        /// Injects a view into the pop up undo region of the container.
        /// </summary>
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertIntoPopUpRegionUndo(object view);

        /// <summary>
        /// Injects a view into the Users Management User list region
        /// </summary>
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertIntoUsersManagementUserListRegion(object view);

        /// <summary>
        /// Injects a view into the Users Management Detail Region
        /// </summary>
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertIntoUserManagementDetailsRegion(object view);

        /// <summary>
        /// Injects a view into the Building Side Bar Region
        /// </summary>
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertIntoBuildingSideBarRegion(object view);

        /// <summary>
        /// Injects a view into the Building Zoom Region
        /// </summary>
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertIntoBuildingZoomRegion(object view);

        /// <summary>
        /// Injects a view into the Undo Region
        /// </summary>
        /// This region is a superimposition of the Undo/Redo Region.
        /// <param name="view">View, must be a WPF UI-Element.</param>
        void InsertIntoUndoRegion(object view);
        
        /// <summary>
        /// Injects a view into the overlay region.
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoOverlayRegion(object view);

        /// <summary>
        /// Unlike the fixed region methods above, the target region is named by the caller. The
        /// name must match a region that exists in the container.
        /// </summary>
        void InsertIntoRegion(object view, string regionName);

        /// <summary>
        /// The only method here typed as UserControl rather than object, so the compiler rejects
        /// non-control views.
        /// </summary>
        void InsertIntoPopUpRegionMessageService(UserControl view);

    }
}
