/*
 * Backs the functional-channels screen, holding the list of device rows and the currently selected
 * tree item. The constructor starts observing the device list and then picks a default selection.
 * When the first device is added later, the observer picks a default selection again. An existing
 * selection is never replaced. Selecting an item asks it to refresh its detail view. Add and
 * delete requests are forwarded to the selected item's commands, and an add request is first
 * redirected to a matching grouping child when one exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Items;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class FunctionalChannelsContainerViewModel : NotifyBindableBase, IDisposable
    {
        public FunctionalChannelsContainerViewModel(IFunctionalChannelsDeviceViewModelList deviceViewModels)
        {
            DevicesList = deviceViewModels;
            // The observer is registered before the initial default selection, so a device that
            // arrives after construction still gets selected.
            ObserveDevicesListForDefaultSelection();

            SetDefaultSelectedItemIfNothingIsSelected();

            HelpChapter = "main/index.htm";
        }

        public IObservableCollection<FunctionalItemDeviceViewModel> DevicesList { get; private set; }

        public string HelpChapter { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// The setter stores the value first and then calls UpdateDetailView on the new item; a
        /// null selection skips that call.
        /// </summary>
        public IFunctionalItemViewModel SelectedItem {
            get => Get<IFunctionalItemViewModel>();
            set {
                Set(value);
                value?.UpdateDetailView();
            }
        }

        /// <summary>
        /// Does nothing when there is no selection or the selected item has no delete command; the
        /// parameter is passed through unchanged.
        /// </summary>
        public void DeleteItem(object obj)
        {
            if (SelectedItem?.DeleteCommand != null)
            {
                SelectedItem.DeleteCommand.Execute(obj);
            }
        }

        /// <summary>
        /// Always enabled; DeleteItem itself handles the case where there is nothing to delete.
        /// </summary>
        public bool CanDeleteItem(object obj)
        {
            return true;
        }

        /// <summary>
        /// The add target defaults to the selection itself. A known command string such as
        /// "SwitchTime" retargets the add to the selected item's first grouping child with the
        /// matching channel type URN. If no child matches, or the string is unknown, the add stays
        /// on the selection.
        /// </summary>
        public void AddItem(object obj)
        {
            var vm = SelectedItem;

            // obj must be a string or null; the cast throws InvalidCastException for any other
            // type.
            var commandstring = (string) obj;
            if (!string.IsNullOrEmpty(commandstring) && SelectedItem?.Children != null)
            {
                var vms = SelectedItem.Children.OfType<IGroupingItemViewModel>();
                switch (commandstring)
                {
                    case "Timer":
                    {
                        var viewModel = vms.FirstOrDefault(cvm => cvm.ChannelTypeUrn == "de.selsatia.schema.channels.Timer");
                        vm = viewModel ?? vm;
                        break;
                    }
                    case "SwitchTime":
                    {
                        var viewModel = vms.FirstOrDefault(cvm => cvm.ChannelTypeUrn == "de.selsatia.schema.channels.SwitchTime");
                        vm = viewModel ?? vm;
                        break;
                    }
                    case "SwitchTimeSet":
                    {
                        var viewModel = vms.FirstOrDefault(cvm => cvm.ChannelTypeUrn == "de.selsatia.schema.channels.SwitchTimeSet");
                        vm = viewModel ?? vm;
                        break;
                    }
                    case "SceneSet":
                    {
                        var viewModel = vms.FirstOrDefault(cvm => cvm.ChannelTypeUrn == "de.selsatia.schema.channels.SceneSet");
                        vm = viewModel ?? vm;
                        break;
                    }
                }
            }

            // The original command parameter is passed on, so the grouping child receives the same
            // string. With no selection, nothing runs.
            vm?.AddCommand.Execute(obj);
        }

        public bool CanAddItem(object obj)
        {
            return true;
        }

        public override void Dispose()
        {
            ((ICollection<FunctionalItemDeviceViewModel>) DevicesList)?.Clear();
            DevicesList = null;
            base.Dispose();
        }

        /// <summary>
        /// The registration is tied to this instance, and every collection change is routed to
        /// HandleDeviceListChanged.
        /// </summary>
        private void ObserveDevicesListForDefaultSelection()
        {
            new CollectionObserverFactory().Observe(DevicesList)
                                           .OnChangeDo(HandleDeviceListChanged)
                                           .Register(this);
        }

        /// <summary>
        /// Only an Add that leaves exactly one device in the underlying list triggers this. That is
        /// the list going from empty to its first device; later additions leave the selection
        /// alone. The count is taken on the raw list, not the filtered view.
        /// </summary>
        private void HandleDeviceListChanged(NotifyCollectionChangedEventArgs args)
        {
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                if (DevicesList.Count() == 1)
                {
                    SetDefaultSelectedItemIfNothingIsSelected();
                }
            }
        }

        private void SetDefaultSelectedItemIfNothingIsSelected()
        {
            // An existing selection is kept; otherwise the first device the tree shows (the list's
            // filtered and sorted default view) is taken, and an empty view leaves the selection null.
            SelectedItem = SelectedItem ?? CollectionViewSource.GetDefaultView(DevicesList).OfType<FunctionalItemDeviceViewModel>().FirstOrDefault();
            // The tree's own selected flag is set as well, so the view highlights the row that the
            // view model selected.
            if (SelectedItem != null)
            {
                ((ITreeViewItem) SelectedItem).IsTreeItemSelected = true;
            }
        }
    }
}
