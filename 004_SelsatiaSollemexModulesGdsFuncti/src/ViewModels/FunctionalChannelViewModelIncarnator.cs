/*
 * Prepares a functional-channels view model on navigation. The "context" parameter configures the
 * view, the help chapter follows from that configuration, and an optional "selectedId" locates an
 * item in the device tree, expands the branches leading to it and makes it the single selected
 * node. These steps only affect a FunctionalChannelsContainerViewModel, and base navigation
 * handling runs after them.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class FunctionalChannelViewModelIncarnator<TViewModel> : ViewModelIncarnatorBase<TViewModel>

        where TViewModel : class
    {
        private readonly IFunctionalChannelsViewConfiguration viewConfiguration;

        public FunctionalChannelViewModelIncarnator(TViewModel viewModel, IFunctionalChannelsViewConfiguration viewConfiguration)

        {
            ViewModel = viewModel;
            this.viewConfiguration = viewConfiguration;
        }

        /// <summary>
        /// Configure must run before SetHelpContext, because the help chapter is chosen from the
        /// ShowTimer value the configuration sets.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)

        {
            viewConfiguration.Configure((string)navigationContext.Parameters["context"]);
            SetHelpContext();
            SetSelectedItem((string)navigationContext.Parameters["selectedId"]);

            base.OnNavigatedTo(navigationContext);
        }

        private void SetHelpContext()

        {
            if (ViewModel is FunctionalChannelsContainerViewModel viewModel)
            {
                // In the timer context the timer help page is shown; otherwise the scenes page.
                viewModel.HelpChapter = viewConfiguration.ShowTimer == System.Windows.Visibility.Visible ? "main/Timer/CreateTimer.htm#TimerMain" : "main/Scenes/CreateScenes.htm#ScenesMain";
            }
        }

        /// <summary>
        /// Devices are searched in list order, and the first whose own Id or a descendant's Id
        /// equals selectedId wins. If the match is a grandchild of a device, that device and the
        /// child between them are expanded, and the match becomes the only selected node across all
        /// devices.
        /// </summary>
        private void SetSelectedItem(string selectedId)

        {
            if (selectedId == null) return;

            if (ViewModel is FunctionalChannelsContainerViewModel viewModel)
            {
                IFunctionalItemViewModel selectedItem = null;

                foreach (FunctionalItemDeviceViewModel device in viewModel.DevicesList)

                {
                    selectedItem = device.Id.Id.Equals(selectedId) ? device : FindItem(device, selectedId);


                    if (selectedItem != null)
                    {
                        ExpandTreeToSelectedItem(device, selectedItem);
                        viewModel.DevicesList.ForEach(dev => SelectSingleItem(dev, (FunctionalItemViewModelBase)selectedItem));
                        ((FunctionalItemViewModelBase)selectedItem).IsTreeItemSelected = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks all direct children of a node before descending, so a match among a node's
        /// children beats a deeper one under an earlier sibling. Children that are not IViewModel
        /// are never matched but are still searched into. Returns null when nothing matches.
        /// </summary>
        private IFunctionalItemViewModel FindItem(IFunctionalItemViewModel parent, string selectedId)
        {
            IFunctionalItemViewModel selectedItem = null;
            if (GetChildren(parent) != null)
            {
                selectedItem = GetChildren(parent).FirstOrDefault(child => typeof(IViewModel).IsAssignableFrom(child.GetType()) && ((IViewModel)child).Id.Id.Equals(selectedId));
                if (selectedItem == null)
                {
                    foreach (IFunctionalItemViewModel child in GetChildren(parent))
                    {
                        selectedItem = FindItem(child, selectedId);
                        if (selectedItem != null) break;
                    }
                }
            }

            return selectedItem;
        }

        private Universal.Collections.IObservableCollection<IFunctionalItemViewModel> GetChildren(IFunctionalItemViewModel parent)

        {
            return !(parent is FunctionalItemDeviceViewModel device) ? parent.Children : device.Children;
        }

        /// <summary>
        /// Returns whether the item lies under parent, and expands every node on that path; |=
        /// never collapses an already expanded node. Any stops at the first child subtree holding
        /// the item, and a node that is not FunctionalItemViewModelBase reports false.
        /// </summary>
        private bool ExpandTreeToSelectedItem(IFunctionalItemViewModel parent, IFunctionalItemViewModel selectedItem)

        {
            if (parent is FunctionalItemViewModelBase viewModel)
            {
                bool holdsSelectedItem = GetChildren(parent) != null && (GetChildren(parent).Contains(selectedItem) || GetChildren(parent).Any(child => ExpandTreeToSelectedItem(child, selectedItem)));
                viewModel.IsTreeItemExpanderExpanded |= holdsSelectedItem;
                return holdsSelectedItem;
            }

            return false;
        }

        /// <summary>
        /// Sets the flag by reference equality on every node under parent, and each node reached is
        /// cast to FunctionalItemViewModelBase.
        /// </summary>
        private void SelectSingleItem(IFunctionalItemViewModel parent, FunctionalItemViewModelBase selectedItem)

        {
            ((FunctionalItemViewModelBase)parent).IsTreeItemSelected = parent == selectedItem;
            if (GetChildren(parent) != null)
            {
                GetChildren(parent).ForEach(child => SelectSingleItem(child, selectedItem));
            }
        }
    }
}
