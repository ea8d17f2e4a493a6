/*
 * Presents a device's scene set channels as one tree grouping node that shows only enabled
 * channels and lets the user enable one more free channel. The constructor wraps the channel
 * models in child view models, records the total and enabled counts, and hooks an observer to each
 * model's Enabled flag. It also sets a live filter on the children's default view. Each Enabled
 * change runs UpdateUsedChannels, which recounts through a fresh channel service and then moves
 * the tree selection. The add command is allowed while the enabled count stays below the total
 * fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class GroupingSceneSetViewModel : FunctionalItemViewModelBase, IGroupingItemViewModel
    {
        private readonly IFunctionalChannelServiceFactory serviceFactory;
        /// <summary>
        /// Holds one observer per channel model; keeping them in this field keeps the observers
        /// referenced for the view model's lifetime.
        /// </summary>
        private readonly IList<PropertyObserver<ISceneSetModel>> childrenObserver = new List<PropertyObserver<ISceneSetModel>>();
        private readonly IPhysicalDeviceModel physicalDeviceModel;

        public GroupingSceneSetViewModel(IPhysicalDeviceModel deviceModel, IObservableCollection<ISceneSetModel> channels,
            IViewModelCollectionFactory<ISceneSetModel, SceneSetViewModel> viewModelFactory, IFunctionalChannelServiceFactory channelServiceFactory, IFocusSelectionBuffer focusSelectionBuffer,
            Func<ICommand, Func<string>, ICommandMessageDecorator> createCommandMessageDecorator)
            : base(focusSelectionBuffer)
        {
            DisplayName = Resources.Resources.GroupingHeaderScenes;
            physicalDeviceModel = deviceModel;
            serviceFactory = channelServiceFactory;
            Children = viewModelFactory.Create(channels);
            // The maximum is every channel the device has, enabled or not, and is not updated
            // later. For example, 4 channels with 1 enabled gives Max 4 and Used 1.
            MaxNumberOfItems = channels.Count();
            NumberOfUsedItems = channels.Count(ch => ch.Enabled);
            // An empty group hides its expander: 0 used items gives Hidden, and 1 or more gives
            // Visible.
            TreeItemExpanderVisibility = NumberOfUsedItems == 0 ? Visibility.Hidden : Visibility.Visible;
            // The decorator pairs the add command with the no-channel-left text, which is supplied
            // lazily as a function.
            AddCommand = createCommandMessageDecorator(new RelayCommand(CreateNewSceneSetChannel, CanCreateNewSceneSetChannel), () => GdsFunctionalChannels.Properties.Resources.NoChannelLeft);
            IsTreeItemExpanderExpanded = true;
            AddCommandString = Resources.Resources.CreateSceneSet;

            // Each observer watches only that model's Enabled property and reports changes to
            // UpdateUsedChannels.
            channels.ForEach(ch => childrenObserver.Add(new PropertyObserverFactory(new WeakPropertyChangedEventManagerProvider()).Create(ch, () => ch.Enabled, UpdateUsedChannels)));
            // Needs Children to be assigned already, because the filter is placed on that
            // collection's default view.
            ApplyFilter();
            SetAutomationId(GetType().Name);
        }

        public int NumberOfUsedItems
        {
            get => Get<int>();
            private set => Set(value);
        }

        public int MaxNumberOfItems
        {
            get => Get<int>();
            private set => Set(value);
        }

        public string ChannelTypeUrn => "de.selsatia.schema.channels.SceneSet";

        public override void UpdateDetailView()
        {
        }

        /// <summary>
        /// Ignores its argument and recounts enabled channels from the service, so the count
        /// reflects all channels and not just the one that changed.
        /// </summary>
        private void UpdateUsedChannels(ISceneSetModel sceneSetModel)
        {
            using (IFunctionalChannelService service = serviceFactory.Create())
            {
                NumberOfUsedItems = service.GetChannels<ISceneSetModel>(physicalDeviceModel).Count(ch => ch.Enabled);
                TreeItemExpanderVisibility = NumberOfUsedItems == 0 ? Visibility.Hidden : Visibility.Visible;
            }

            // A child whose model was just disabled drops out of the filtered view, so it is
            // deselected if it held the selection.
            var oldItem = Children.OfType<SceneSetViewModel>().FirstOrDefault(vm => !vm.Model.Enabled && vm.IsTreeItemSelected);
            if (oldItem != null)
            {
                oldItem.IsTreeItemSelected = false;
            }

            // Selects the child whose model Id matches the buffered focus trigger, which is
            // typically the channel that was just enabled.
            var newItem = Children.OfType<SceneSetViewModel>().FirstOrDefault(t => t.Model.Id.Equals(FocusAndSelectionTrigger.Id));
            if (newItem != null)
            {
                newItem.IsTreeItemSelected = true;
            }
        }

        private bool CanCreateNewSceneSetChannel(object obj)
        {
            using IFunctionalChannelService service = serviceFactory.Create();
            // Counts fresh from the service instead of using NumberOfUsedItems. For example, with
            // Max 4 and 4 enabled, 4 < 4 is false and the command is disabled.
            return service.GetChannels<ISceneSetModel>(physicalDeviceModel).Count(ch => ch.Enabled) < MaxNumberOfItems;
        }

        private void ApplyFilter()
        {
            var defaultView = (ListCollectionView)CollectionViewSource.GetDefaultView(Children);
            // Live filtering re-evaluates the filter whenever a listed property changes, so items
            // appear or vanish when Enabled flips without a manual Refresh.
            defaultView.IsLiveFiltering = true;
            defaultView.Filter = o => ((SceneSetViewModel)o).Model.Enabled;
            // Builds the property path under Model from the resolved name of
            // IChannelModel.Enabled, which matches the property the filter predicate reads.
            defaultView.LiveFilteringProperties.Add("Model." + PropertyNameResolver.GetPropertyName((IChannelModel cm) => cm.Enabled));
        }

        private void CreateNewSceneSetChannel(object obj)
        {
            using IFunctionalChannelService service = serviceFactory.Create();
            // The free channel is looked up first because its EntityName is needed to create the
            // second service.
            IChannelModel channel = service.GetFirstFreeChannel(service.GetChannels<ISceneSetModel>(physicalDeviceModel));
            using IFunctionalChannelService channelService = serviceFactory.Create(PropertyNameResolver.GetPropertyName(() => Properties.Resources.SceneSetAdded), channel.EntityName);
            // Enabling goes through the service created with the added-message resource name and
            // the channel's entity name. The resulting Enabled change then reaches
            // UpdateUsedChannels through the observer.
            channelService.EnableChannel<ISceneSetModel>(physicalDeviceModel);
        }
    }
}
