namespace Selsatia.Sollemex
{
    #region

    using System.Windows.Controls;

    using Core.Contracts;
    using Core.Interfaces;

    using Prism.Regions;

    using Universal.Interfaces;

    #endregion

    /// <summary>
    /// The view manager that adds/views views to/from regions in it's specified <see cref="IRegionManagerWrapper"/>.
    /// </summary>
    public class ViewInjector : IViewInjector
    {
        private readonly IRegionManagerWrapper regionManager;

        private IRegionResetter regionResetter;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewInjector"/> class.
        /// </summary>
        /// <param name="regionManager">
        /// The region manager.
        /// </param>
        public ViewInjector(IRegionManagerWrapper regionManager, IRegionResetter regionResetter)
        {
            this.regionResetter = regionResetter;
            this.regionManager = regionManager;
        }

        /// <summary>
        /// Adds a view to region "TopRight".
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoTopRightRegion(object view)
        {
            // Uses the "TopRigth" spelling, which matches the resetter's blacklist entry, so views
            // already in that region are not cleared.
            this.InsertIntoRegion(view, "TopRigth");
        }

        /// <summary>
        /// Adds a view to region "TopRegion".
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertTopRegion(object view)
        {
            // "TopRegion" is blacklisted in the resetter, so earlier views remain alongside the
            // new one.
            this.InsertIntoRegion(view, "TopRegion");
        }

        /// <summary>
        /// Adds a view to region "PopUpRegion".
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoPopUpRegion(object view)
        {
            this.InsertIntoRegion(view, "PopUpRegion");
        }

        /// <summary>
        /// Adds a view to region "PopUpRegionUndo".
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoPopUpRegionUndo(object view)
        {
            this.InsertIntoRegion(view, "PopUpRegionUndo");
        }

        /// <summary>
        /// Adds a view to region "PopUpRegionCommissioning".
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoPopUpRegionCommissioning(object view)
        {
            this.InsertIntoRegion(view, "PopUpRegionCommissioning");
        }

        /// <summary>
        /// Adds a view to region "PopUpRegionUpdate".
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoPopUpRegionUpdate(object view)
        {
            this.InsertIntoRegion(view, "PopUpRegionUpdate");
        }

        public void InsertIntoPopUpRegionMessageService(UserControl view)
        {
            // This region is not blacklisted. Any earlier message view is removed and its view
            // model disposed first.
            this.InsertIntoRegion(view, "PopUpRegionMessageService");
        }

        /// <summary>
        /// Adds a view to region "MiddleRegion".
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoMiddleRegion(object view)
        {
            // "MiddleRegion" is blacklisted, yet ClearViews still empties it, so it holds only the
            // newest view.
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

        /// <summary>
        /// Adds a view to region "HeaderRegion".
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoBottomRegion(object view)
        {
            // "HeaderRegion" is blacklisted, so this adds the view without removing the views
            // already there.
            this.InsertIntoRegion(view, "HeaderRegion");
        }

        /// <summary>
        /// Adds a view to region "OverlayRegion".
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        public void InsertIntoOverlayRegion(object view)
        {
            this.InsertIntoRegion(view, "OverlayRegion");
        }

        /// <summary>
        /// Adds a view to the specific region.
        /// </summary>
        /// <param name="view">
        /// The view.
        /// </param>
        /// <param name="regionName">
        /// The region name.
        /// </param>
        public void InsertIntoRegion(object view, string regionName)
        {
            // Clearing first keeps one view per region through this method. Blacklisted regions
            // other than "MiddleRegion" are not cleared, so earlier views stay there. Blacklisted
            // controls are also kept.
            this.regionResetter.ClearViews(regionName);
            // An unknown region name is ignored: nothing is cleared, and the view is dropped
            // without an error.
            if (this.regionManager.Regions.ContainsRegionWithName(regionName))
            {
                this.regionManager.AddToRegion(regionName, view);
            }
        }
    }
}
