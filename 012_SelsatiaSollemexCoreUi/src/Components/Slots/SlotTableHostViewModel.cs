/*
 * Builds the slot table for one host. Each slot the connection service reports becomes a table
 * item. A default collection view sorts the items by SortableValue, groups them by GroupName, and
 * live-filters them by IsVisible. ShowSlotTable records whether any slot exists, and Dispose
 * disposes every item.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots;

public class SlotTableHostViewModel : ISlotTableHostViewModel
{
    private readonly ISlotHostModel slotHostModel;
    private readonly ISlotTableViewModelFactory slotTableViewModelFactory;
    private readonly ISlotConnectionService slotConnectionService;

    public SlotTableHostViewModel(
        ISlotHostModel slotHostModel,
        ISlotTableViewModelFactory slotTableViewModelFactory,
        ISlotConnectionService slotConnectionService)
    {
        this.slotHostModel = slotHostModel;
        this.slotTableViewModelFactory = slotTableViewModelFactory;
        this.slotConnectionService = slotConnectionService;
        Initialize();
    }

    public bool ShowSlotTable { get; private set; }

    public IObservableCollection<ISlotTableItemViewModel> SlotItems
    {
        get;
        private set;
    }

    public ISlotTableItemViewModel SelectedSlot { get; set; }

    public void Dispose()
    {
        // Disposes each item in SlotItems, hidden ones included.
        SlotItems.Foreach(item => item.Dispose());
    }

    private void Initialize()
    {
        // The collection is filled from the iterator once, so each slot gets exactly one table
        // item.
        SlotItems = new SelsatiaObservableCollection<ISlotTableItemViewModel>(GetSlotItems());
        // The sort, group and filter setup is applied only when the default view is a
        // ListCollectionView; otherwise the items show unsorted and unfiltered.
        if (CollectionViewSource.GetDefaultView(SlotItems) is ListCollectionView view)
        {
            view.SortDescriptions.Add(new SortDescription(nameof(ISlotItemViewModel.SortableValue), ListSortDirection.Ascending));
            view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ISlotItemViewModel.GroupName)));
            view.Filter = item => ((item as ISlotTableItemViewModel))?.IsVisible ?? false;
            view.IsLiveFiltering = true;
            view.LiveFilteringProperties.Add(nameof(ISlotTableItemViewModel.IsVisible));
        }

        // Checks the collection itself, not the filtered view, so the table is shown even when
        // every slot item is currently hidden.
        ShowSlotTable = SlotItems.Any();

    }

    private IEnumerable<ISlotTableItemViewModel> GetSlotItems()
    {
        // A null result from the service yields no items, and ShowSlotTable becomes false.
        var slots = slotConnectionService.GetSlotsFromHost(slotHostModel);
        if (slots != null)
        {
            foreach (var slotModel in slots)
            {
                yield return slotTableViewModelFactory.CreateSlotTableItem(slotHostModel, slotModel);
            }
        }
    }
}
