/*
 * Declares the selection contract for tile views: the host supplies the items and their depth,
 * forwards clicks, drops and collection changes, and reads back the selected items.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.CustomControls
{
    public interface ITileViewSelectionController
    {    
		IEnumerable ItemsSource { get; set; }
		bool AutoSelectAddedItems { get; set; }
		IList SelectedStructureItems { get; set; }
		bool AutoselectMultiselectDragDrop { get; set; }

		void ClearSelection();

        /// <summary>
        /// Depth identifies the tile level, the modifier keys choose the selection mode, and right
        /// marks a right click.
        /// </summary>
        void ProcessSelection(IStructureItem item, ModifierKeys modifierKeys, int depth,
                                     bool isSingleSelectBigTilesEnabled, bool right = false);

		void ProcessDrop();
		void ItemsAdded(IEnumerable<IStructureItem> addedItems, int depth);
		void ItemsRemoved(IEnumerable<IStructureItem> removedItems, int depth);
		void InitDepth(int depth);
		void HandleContextMenuOpenedOnItem(IStructureItem item);
	}
}
