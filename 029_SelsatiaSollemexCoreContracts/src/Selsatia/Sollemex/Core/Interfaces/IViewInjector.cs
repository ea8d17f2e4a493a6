using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    /// Defines a service that is responsible of injection views. In these cases a normal PreRegisterView call maybe not suuficient for problem solution.
    /// </summary>
    public interface IViewInjector
    {
        /// <summary>
        /// Inserts the view into middle region.
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoMiddleRegion(object view);

        /// <summary>
        /// Inserts the view in top region.
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertTopRegion(object view);

        /// <summary>
        /// Inserts the view in top right region.
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoTopRightRegion(object view);

        /// <summary>
        /// Inserts the view in pop up region.
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoPopUpRegion(object view);

        /// <summary>
        /// Inserts the view in pop up region undo.
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoPopUpRegionUndo(object view);

        /// <summary>
        /// Inserts the view in users management - user list region
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoUsersManagementUserListRegion(object view);

        /// <summary>
        /// Inserts the view in users management - user details region
        /// </summary>
        /// <param name="view"></param>
        void InsertIntoUserManagementDetailsRegion(object view);

        /// <summary>
        /// Inserts the view in overlay region
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoOverlayRegion(object view);

        /// <summary>
        /// Inserts the view in a custom region
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoRegion(object view, string regionName);

        /// <summary>
        /// Inserts the view in the pop up region messageservice.
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoPopUpRegionMessageService(UserControl view);

        /// <summary>
        /// Inserts the view in popup region commissioning 
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoPopUpRegionCommissioning(object view);

        /// <summary>
        /// Inserts the view in the pop up region update.
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoPopUpRegionUpdate(object view);

        /// <summary>
        /// Inserts the view in the pop up region quick navigation.
        /// </summary>
        /// <param name="view">The view.</param>
        void InsertIntoPopUpRegionQuickNavigation(UserControl view);
    }
}
