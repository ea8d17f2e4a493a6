using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using log4net;
using Microsoft.Practices.ServiceLocation;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using System;

namespace Selsatia.Sollemex.CustomControls
{
	/// <summary>
	/// Provides methods for selection handling of <see cref="IStructureItem"/> objects<br/>
	/// Can be used for any selection controller control that provides the functionality to construct selections of several <see cref="IStructureItem"/> objects. <br/>
	/// </summary>
	public class TileViewSelectionController : ITileViewSelectionController
	{
		private static readonly ILog Log = Universal.Logging.EnUsLogManager.GetLogger(typeof(TileViewSelectionController));
		private bool autoSelectAddedItems;
		/// <summary>
		/// This is the anchor of the next Shift or Ctrl+Shift range. Every selection path updates
		/// it, and ItemsRemoved moves it to the last remaining selected item, or to null.
		/// </summary>
		private IStructureItem latestSelectedItem;
		/// <summary>
		/// Depth of the previous selection. A click or drop at another depth replaces the selection
		/// instead of extending it.
		/// </summary>
		private int oldDepth;
		/// <summary>
		/// Fixed end of a Shift range, kept across repeated Shift clicks. Normal and Ctrl clicks
		/// clear it, so the next range starts from latestSelectedItem.
		/// </summary>
		private IStructureItem pivotItem;
		/// <summary>
		/// The list is authoritative. ForceIsSelectedToSelectionCollection rewrites the items'
		/// IsSelected flags from it.
		/// </summary>
		private IList selectedStructureItems;

		public TileViewSelectionController()
		{
			selectedStructureItems = new List<IStructureItem>();

			// Without a location provider nothing is subscribed, so ResetSelectionEvent has no
			// effect on this instance.
			if (ServiceLocator.IsLocationProviderSet)
			{
                ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<ResetSelectionEvent>().Subscribe(
                    e =>
                    {
                        AutoSelectAddedItems = false;
                    });
            }
		}

		public bool AutoSelectAddedItems
		{
			get
			{
				return autoSelectAddedItems;
			}
			set
			{
				// Turning auto-select on clears the selection, so the next added items become the
				// whole selection. Turning it off keeps the selection.
				autoSelectAddedItems = value;

				if (value)
				{
					ClearSelection();
				}
			}
		}

		public bool AutoselectMultiselectDragDrop { get; set; }

		public IEnumerable ItemsSource { get; set; }

		public IList SelectedStructureItems
		{
			get { return selectedStructureItems; }
			// A replacement list is seen by all methods, since they read the field and the
			// property alike.
			set { selectedStructureItems = value; }
		}

		public void ClearSelection()
		{
			ClearAllSelectedItems();
		}

		/// <summary>
		/// Opening a context menu on an unselected item selects only that item. On a selected item
		/// the multi-selection is kept, so the menu applies to all of it.
		/// </summary>
		public void HandleContextMenuOpenedOnItem(IStructureItem item)
		{
			if (item != null)
			{
				if (!SelectedStructureItems.Contains(item))
				{
					Clear(SelectedStructureItems);

					SelectedStructureItems.Add(item);

					ForceIsSelectedToSelectionCollection();
				}
			}
		}

		public void InitDepth(int depth)
		{
			oldDepth = depth;
		}

		public void ItemsAdded(IEnumerable<IStructureItem> addedItems, int depth)
		{
			if(addedItems != null)
			{
				// Already selected items are dropped. ToArray fixes the result, so Any and the
				// loop below see the same items while the loop grows the selection.
				addedItems = addedItems.Where(item => !selectedStructureItems.Contains(item)).ToArray();

				if (addedItems.Any())
				{
					if (AutoSelectAddedItems)
					{
						// Added items at a new depth replace the selection rather than mix depths.
						if (depth != oldDepth)
						{
							Clear(SelectedStructureItems);

							oldDepth = depth;
						}

						foreach (IStructureItem item in addedItems)
						{
							// Add to SelectionCollection
							SelectedStructureItems.Add(item);

							latestSelectedItem = item;
						}

						// Force IsSelected to all selected items based on selection collection info
						ForceIsSelectedToSelectionCollection();

						// In single-drop mode auto-select ends after one batch, and ProcessDrop
						// arms it again for each drop. In multiselect mode it stays on until it is
						// switched off.
						if (!AutoselectMultiselectDragDrop)
						{
							AutoSelectAddedItems = false;
						}
					}
					else
					{
						// Reset IsSelected if item was already selected after item was dropped
						foreach (IStructureItem item in addedItems)
						{
							item.IsSelected = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// removedItems and ItemsSource must not be null. An item leaves the selection only when it
		/// is absent from ItemsSource and from every top-level item's Children, so an item moved
		/// within those two levels stays selected.
		/// </summary>
		public void ItemsRemoved(IEnumerable<IStructureItem> removedItems, int depth)
		{
			removedItems = removedItems.ToArray();

			if (removedItems.Any())
			{
				foreach (IStructureItem removedItem in removedItems)
				{
					bool isItemStillInItemsSource = false;

					foreach (IStructureItem item in ItemsSource.OfType<IStructureItem>().ToList())
					{
						if (item == removedItem)
						{
							isItemStillInItemsSource = true;

							break;
						}

						// maybe our removed item is still inside the children collection of one of the structure items
						if (item.Children != null)
						{
							foreach (IStructureItem subItem in item.Children.OfType<IStructureItem>().ToList())
							{
						        if (subItem == removedItem)
						        {
						            isItemStillInItemsSource = true;

						            break;
						        }
						    }
						}

						if (isItemStillInItemsSource)
						{
							break;
						}
					}

					if (!isItemStillInItemsSource)
					{
						// if the item was still selected we have to remove it
						if (SelectedStructureItems.Contains(removedItem))
						{
							SelectedStructureItems.Remove(removedItem);
						}

						// but also the latestSelectedItem needs to be updated
						if (!SelectedStructureItems.Contains(latestSelectedItem))
						{
							// set last previously selected item in list
							latestSelectedItem = SelectedStructureItems.OfType<IStructureItem>().LastOrDefault();
						}
                    }
				}

				// Force IsSelected to all selected items based on selection collection info
				ForceIsSelectedToSelectionCollection();
			}
		}

		public void ProcessDrop()
		{
			// With multiselect drag-and-drop the flag is not armed here and stays as last set.
			if (!AutoselectMultiselectDragDrop)
			{
				AutoSelectAddedItems = true;
			}
		}

		/// <summary>
		/// A right click on a selected item changes nothing. A depth change replaces the selection
		/// whatever keys are held. Single-select mode applies only at depth 0, where Ctrl toggles
		/// the sole selected item and anything else replaces the selection.
		/// </summary>
		public void ProcessSelection(IStructureItem item, ModifierKeys modifierKeys, int depth, bool isSingleSelectBigTilesEnabled, bool right = false)
		{
			if (item == null)
			{
				return;
			}

			// Right clicks ignore modifier keys, so an unselected item always becomes the only
			// selection.
			if (right)
			{
				// Ignore right clicks on items that are already selected
				if (!SelectedStructureItems.Contains(item))
				{	
					// If the depths are not equal no special selection handling is available we have to clear the selection collection
					if (oldDepth != depth)
					{
						oldDepth = depth;

						NormalSelection(item);
					}
					else 
					{
						NormalSelection(item);
					}
				}
			}
			else
			{
				// If the depths are not equal no special selection handling is available we have to clear the selection collection
				if (oldDepth != depth)
				{
					oldDepth = depth;

					NormalSelection(item);
				}
				else
				{
					// Check if singleselection (one item selectable) is on (currently used for bigtiles) & depth == 0
					if (isSingleSelectBigTilesEnabled && depth == 0)
					{
						if (modifierKeys == ModifierKeys.Control)
						{
							ControlSingleSelection(item);

							// Return to abort further selection handling
							return;
						}
						else
						{
							NormalSelection(item);

							// Return to abort further selection handling
							return;
						}
					}

					// Select fitting selection method depending on used modifier keys
					switch (modifierKeys)
					{
						// Combinations that include Alt or Windows match no case and leave the
						// selection unchanged.
						case ModifierKeys.None:
							{
								NormalSelection(item);

								break;
							}
						case ModifierKeys.Shift:
							{
								ShiftSelection(item);

								break;
							}
						case ModifierKeys.Control:
							{
								ControlSelection(item);

								break;
							}
						case ModifierKeys.Control | ModifierKeys.Shift:
							{
								ControlShiftSelection(item);

								break;
							}
					}
				}
			}
		}

	    private static void Clear(IList list)
		{
			if (list.Any())
			{
				list.Clear();
			}
		}

		/// <summary>
		/// Clears the list first, then resets IsSelected on top-level items and their direct
		/// children only; deeper descendants keep their flags. With no ItemsSource only the list is
		/// cleared.
		/// </summary>
		private void ClearAllSelectedItems()
		{
			Clear(SelectedStructureItems);

			if(ItemsSource == null)
			{
				return;
			}

			foreach (IStructureItem item in ItemsSource.OfType<IStructureItem>().ToList())
			{
				item.IsSelected = false;

				if (item.Children != null)
				{
					foreach (IStructureItem subItem in item.Children.OfType<IStructureItem>().ToList())
					{
						subItem.IsSelected = false;
					}
				}
			}
		}

		/// <summary>
		/// Toggles by the item's IsSelected flag rather than by list membership, so flag and list
		/// must agree. Clearing pivotItem makes the next Shift range start at this item.
		/// </summary>
		private void ControlSelection(IStructureItem item)
		{
			if (item == null)
			{
				return;
			}

			pivotItem = null;

			if (item.IsSelected)
			{
				selectedStructureItems.Remove(item);

				item.IsSelected = false;
			}
			else
			{
				selectedStructureItems.Add(item);

				item.IsSelected = true;
			}

			// needed because of special cases in calculation shift selections
			latestSelectedItem = item;
		}

		/// <summary>
		/// Extends the current selection by a range without clearing it. The empty check comes
		/// first, so with nothing selected a null item still clears all flags.
		/// </summary>
		private void ControlShiftSelection(IStructureItem item)
		{
			// perform special selection handling
			if (SelectedStructureItems.Count == 0)
			{
				NormalSelection(item);

				return;
			}

			if (item == null)
			{
				return;
			}

			// Clicking the anchor again only makes sure it is selected; it is never deselected
			// here.
			if (latestSelectedItem == item)
			{
				//do not deselect this item here

				if (!item.IsSelected)
				{
					// Add in case of normal selection handling if item is not selected.
					if (!SelectedStructureItems.Contains(item))
					{
						SelectedStructureItems.Add(item);
					}

					item.IsSelected = true;
				}
			}
			else
			{
				// search for all items between latest selected item and selected item

				SelectRange(item, false);

				latestSelectedItem = item;
			}
		}

		/// <summary>
		/// Ctrl on the sole selected item deselects it. Ctrl on any other item replaces the
		/// selection with that item.
		/// </summary>
		private void ControlSingleSelection(IStructureItem item)
		{
			if (item == null)
			{
				return;
			}

			pivotItem = null;

			// only break into operation if exact one item is selected at the moment

			// and this exact item is "selected" item
			if (selectedStructureItems.Count == 1 && selectedStructureItems.Contains(item))
			{
				if (item.IsSelected)
				{
					selectedStructureItems.Remove(item);

					item.IsSelected = false;
				}
				else
				{
					selectedStructureItems.Add(item);

					item.IsSelected = true;
				} 

				// needed because of special cases when calculation shift selections
				latestSelectedItem = item;
			}
			else
			{
				// perform an normal selection by force
				NormalSelection(item);
			}
		}

		private void ForceIsSelectedToSelectionCollection()
		{
			if (ItemsSource == null)
			{
				return;
			}

			// ToList takes a snapshot, so source changes made while IsSelected is set do not break
			// the loop. A failure on one item is logged and the rest are still updated.
			ItemsSource.OfType<IStructureItem>().ToList().ForEach(delegate (IStructureItem item)
			{
				try
				{
					// Is currently selected?
					item.IsSelected = SelectedStructureItems.Contains(item);

					// Has Children?
					if (item.Children != null)
					{

						// Go through children > force IsSelected based on selection collection
						item.Children.OfType<IStructureItem>().ToList().ForEach(delegate (IStructureItem subItem)
						{
							subItem.IsSelected = SelectedStructureItems.Contains(subItem);
						});
					}
				}
				catch(Exception ex)
				{
					Log.Error($"{ex.GetType()} ({ex.Message}) in ForceIsSelectedToSelectionCollection()");
				}
			});
		}

		/// <summary>
		/// Clears everything before the null check, so a null item deselects all.
		/// </summary>
		private void NormalSelection(IStructureItem item)
		{
			ClearAllSelectedItems();

			pivotItem = null;

			if (item == null)
			{
				return;
			}

			SelectedStructureItems.Add(item);

			item.IsSelected = true;

			//set latestSelectedItem
			latestSelectedItem = item;
		}

		/// <summary>
		/// With clear true (Shift) an existing pivot is kept, so Shift-clicking B, then D, then C
		/// selects B to C. With clear false (Ctrl+Shift) the pivot is latestSelectedItem and the
		/// range adds to the current selection. Clicking the pivot itself adds just that item.
		/// </summary>
		private void SelectRange(IStructureItem item, bool clear)
		{
			// First get all items of all first level DataGridRows
			IStructureItem[] dataGridRows = ItemsSource.OfType<IStructureItem>().ToArray();

            // Define pivot item and clear all items selected
            bool inLoop = false;
            if (clear)
            {
                // Save pivot item
                pivotItem = pivotItem ?? latestSelectedItem ?? SelectedStructureItems.OfType<IStructureItem>().FirstOrDefault();

                // Clear items selected 
                ClearAllSelectedItems();
            }
            else
            {
                // Save pivot item
                pivotItem = latestSelectedItem;
            }

            // If pivot item = current item, select and leave
            if (pivotItem == item)
            {
                // Add to SelectedStructureItems collection
                SelectedStructureItems.Add(item);

                // Set IsSelected flag
                item.IsSelected = true;

                return;
            }

            // Check if bundles or project selection
            if (dataGridRows.Contains((pivotItem)) && dataGridRows.Contains(item))
            {
                // ***
                // Bundle Selection
                // ***

                // Step trough DataGridRows
                List<IStructureItem> objects = CollectionViewSource.GetDefaultView(dataGridRows).OfType<IStructureItem>().ToList();

                // Both ends are top-level items, so the range runs over ItemsSource in array
                // order.
                foreach (IStructureItem dgRow in objects)
                {
                    if (dgRow == pivotItem || dgRow == item)
                    {
                        // Each end toggles inLoop, so both ends and everything between them are
                        // selected: with rows A B C D and ends B and D, the result is B, C, D. If
                        // one end is not in the list, the range runs from the other end to the
                        // last row.
                        inLoop = !inLoop;

                        dgRow.IsSelected = true;

                        if (!SelectedStructureItems.Contains(dgRow))
                        {
                            SelectedStructureItems.Add(dgRow);
                        }
                    }

                   
                    if (inLoop == true)
                    {
                        if (!SelectedStructureItems.Contains(dgRow))
                        {
                            // Current DataGridRow ist the one clicked or pivot. Start selecting items
                            dgRow.IsSelected = true;

                            if (!SelectedStructureItems.Contains(dgRow))
                            {
                                SelectedStructureItems.Add(dgRow);
                            }
                        }
                    }
                }
            }
            else
            {
                // ***
                // Project Selection
                // ***

                // Step trough DataGridRows
                foreach (var dgRow in CollectionViewSource.GetDefaultView(dataGridRows).OfType<IStructureItem>().ToList())
                {
                    // Step trough items
                    if (dgRow.Children == null) continue;
                    foreach (IStructureItem dgItem in CollectionViewSource.GetDefaultView(dgRow.Children).OfType<IStructureItem>().ToList())
                    {

                        // The children of all top-level items are walked as one list in each
                        // Children view's order, so a range can cross parents.
                        if (dgItem == pivotItem || dgItem == item)
                        {
                            inLoop = !inLoop;

                            dgItem.IsSelected = true;

                            if (!SelectedStructureItems.Contains(dgItem))
                            {
                                SelectedStructureItems.Add(dgItem);
                            }
                        }

                   
                        if (inLoop == true)
                        {
                            if (!SelectedStructureItems.Contains(dgItem))
                            {
                                // Current DataGridRow ist the one clicked or pivot. Start selecting items
                                dgItem.IsSelected = true;

                                if (!SelectedStructureItems.Contains(dgItem))
                                {
                                    SelectedStructureItems.Add(dgItem);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the selection with a range. With nothing selected it acts as a normal click.
        /// </summary>
        private void ShiftSelection(IStructureItem item)
		{
			// perform special selection handling
			if (SelectedStructureItems.Count == 0)
			{
				NormalSelection(item);

				return;
			}

			if (item == null)
			{
				return;
			}

			// Shift-clicking the anchor collapses the selection to that single item.
			if (latestSelectedItem == item)
			{
				ClearAllSelectedItems();

				// select and select latestSelectedItem
				latestSelectedItem.IsSelected = true;
				SelectedStructureItems.Add(latestSelectedItem);
			}
			else
			{
				// search for all items between latest selected item and selected item

				SelectRange(item, true);

				latestSelectedItem = item;
			}
		}
    }
}
