/*
 * Places view objects into UI regions: one method per fixed region, plus InsertIntoRegion for a
 * region named by the caller. Every method takes any object except the message-service popup,
 * which requires a WPF UserControl, the reason System.Windows.Controls is imported.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Interfaces
{
    public interface IViewInjector
    {
        void InsertIntoMiddleRegion(object view);

        void InsertTopRegion(object view);

        void InsertIntoBottomRegion(object view);

        void InsertIntoRegion(object view, string regionName);
        
        void InsertIntoUndoRedoButtonControlRegion(object view);

        void InsertIntoTopRightRegion(object view);

        void InsertIntoPopUpRegion(object view);

        void InsertIntoPopUpRegionUndo(object view);

        void InsertIntoUsersManagementUserListRegion(object view);

        void InsertIntoUserManagementDetailsRegion(object view);

        void InsertIntoBuildingSideBarRegion(object view);

        void InsertIntoBuildingZoomRegion(object view);

        void InsertIntoOverlayRegion(object view);

        void InsertIntoPopUpRegionMessageService(UserControl view);

        void InsertIntoPopUpRegionCommissioning(object view);
    }
}
