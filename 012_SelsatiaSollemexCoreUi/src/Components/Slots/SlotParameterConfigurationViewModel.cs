/*
 * Drives the slot parameter configuration window for one host taken from the shared context.
 * Construction mirrors the host name, then builds Items once. Slot entries come first, followed by
 * enabled component channels that no slot entry already shows. A default collection view over
 * Items sorts, groups and live-filters them by visibility. The preselected slot, if any, is then
 * selected. Changing the selection first runs the update command of every parameter on the item
 * being left.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Ui.Parameter.ViewModels;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots;

public class SlotParameterConfigurationViewModel : NotifyBindableBase, ISlotParameterConfigurationViewModel
{
    private readonly ISlotParameterConfigurationContext parameterConfigurationContext;
    private readonly ISlotConnectionService slotConnectionService;
    private readonly ISlotTableViewModelFactory slotTableViewModelFactory;
    private readonly IComponentService componentService;

    public SlotParameterConfigurationViewModel(
        ISlotParameterConfigurationContext parameterConfigurationContext,
        ISlotConnectionService slotConnectionService,
        ISlotTableViewModelFactory slotTableViewModelFactory,
        IComponentService componentService)
    {
        this.parameterConfigurationContext = parameterConfigurationContext;
        this.slotConnectionService = slotConnectionService;
        this.slotTableViewModelFactory = slotTableViewModelFactory;
        this.componentService = componentService;
        Initialize();
    }

    public string HostName
    {
        get => Get<string>();
        private set => Set(value);
    }

    public string DeviceSettingsOf => Properties.Resources.DeviceSettingsTitle;

    public IEnumerable<ISlotListItemViewModel> Items { get; private set; }

    public ISlotListItemViewModel SelectedItem
    {
        get => Get<ISlotListItemViewModel>();
        // UpdateAllParameter runs before Set, so it still works on the previously selected item.
        set
        {
            UpdateAllParameter();
            Set(value);
        }
    }

    private void Initialize()
    {
        // Updates HostName whenever EntityName changes on the host model.
        PropertyObserverFactory
            .CreateStatic(parameterConfigurationContext.SlotHostModel,
                () => parameterConfigurationContext.SlotHostModel.EntityName,
                _ => HostName = parameterConfigurationContext.SlotHostModel.EntityName)
            .Register(this);


        // Items must exist before the preselection is looked up in them.
        InitializeSlots();
        InitPreSelection();
    }

    private void InitializeSlots()
    {
        Items = new List<ISlotListItemViewModel>(GetItems());
        var view = CollectionViewSource.GetDefaultView(Items) as ListCollectionView;
        // Sorts by GroupIndex, then SortableValue, and groups by GroupName; slot entries all carry
        // GroupIndex 2.
        view.SortDescriptions.Add(new SortDescription(nameof(ISlotListItemViewModel.GroupIndex), ListSortDirection.Ascending));
        view.SortDescriptions.Add(new SortDescription(nameof(ISlotItemViewModel.SortableValue), ListSortDirection.Ascending));
        view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ISlotListItemViewModel.GroupName)));
        // Hidden items are filtered out. Live filtering re-checks an item when its IsVisible
        // changes, so an entry can appear or vanish without rebuilding the list.
        view.Filter = item => (item as ISlotListItemViewModel)?.IsVisible ?? false;
        view.IsLiveFiltering = true;
        view.LiveFilteringProperties.Add(nameof(ISlotListItemViewModel.IsVisible));
    }

    private void InitPreSelection()
    {
        if (parameterConfigurationContext.PreSelection != null)
        {
            // Matches by Equals on the slot model. With no match, or with no preselection,
            // SelectedItem stays unset and no parameter update runs.
            var selectedElement = Items.FirstOrDefault(item => item.SlotModel != null &&
                                                               item.SlotModel.Equals(parameterConfigurationContext.PreSelection));
            if (selectedElement != null)
            {
                SelectedItem = selectedElement;
            }
        }
    }

    private IEnumerable<ISlotListItemViewModel> GetItems()
    {
        // ToArray materializes the iterator once, so the channel lookup and the returned list use
        // the same view model instances instead of creating new ones on each enumeration.
        var slotItems = GetSlotItems().ToArray();
        var channelItems = GetChannelItems(slotItems).ToArray();

        return slotItems.Concat(channelItems);
    }

    private IEnumerable<ISlotListItemViewModel> GetSlotItems()
    {
        var slots = slotConnectionService.GetSlotsFromHost(parameterConfigurationContext.SlotHostModel);
        if (slots != null)
        {
            foreach (var slotModel in slots)
            {
                yield return slotTableViewModelFactory.CreateSlotListItem(parameterConfigurationContext.SlotHostModel, slotModel);
            }
        }
    }

    private IEnumerable<ISlotListItemViewModel> GetChannelItems(IEnumerable<ISlotListItemViewModel> slotListItemViewModels)
    {
        // These are the channel models already shown through a slot entry; they are excluded from
        // the channel entries.
        var parameterHostBaseModels = slotListItemViewModels.Select(viewModel => viewModel.Model);
        var channels = GetActiveGeneralChannels(parameterHostBaseModels);
        if (channels != null)
        {
            foreach (var channelModel in channels)
            {
                var channelListItemViewModel = slotTableViewModelFactory.CreateChannelListItem(parameterConfigurationContext.SlotHostModel, channelModel);
                
                // Channel entries that are invisible when created are dropped here for good, not
                // just hidden by the view filter.
                if (channelListItemViewModel.IsVisible)
                {
                    yield return channelListItemViewModel;
                }
            }
        }
    }

    private IEnumerable<IChannelModel> GetActiveGeneralChannels(IEnumerable<IParameterHostBaseModel> parameterHostBaseModels)
    {
        // Only component hosts supply general channels; for any other host this returns null and
        // no channel entries are added.
        if (parameterConfigurationContext.SlotHostModel is IComponentModelBase componentModel)
        {
            var channels = componentService.GetChannels(componentModel);
            if (channels != null)
            {
                // For example, channels A (enabled, used by a slot), B (enabled) and C (disabled)
                // leave only B.
                return channels.Where(channel => channel.Enabled && !parameterHostBaseModels.Contains(channel));
            }
        }

        return null;
    }

    private void UpdateAllParameter()
    {
        // A null selection or a null parameter list gives an empty loop. Only
        // ParameterViewModelBase instances have their UpdateCommand run.
        foreach (var parameterViewModel in SelectedItem?.ParameterViewModels ?? [])
        {
            if (parameterViewModel is ParameterViewModelBase parameterViewModelBase)
            {
                parameterViewModelBase.UpdateCommand?.Execute();
            }
        }
    }
}
