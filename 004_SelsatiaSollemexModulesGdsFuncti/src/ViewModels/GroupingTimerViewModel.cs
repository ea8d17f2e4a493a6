/*
 * Presents a device's timer channels as one tree grouping node that shows only enabled timers and
 * lets the user enable one more free timer channel. The children are created through a Lazy, but
 * ApplyFilter reads Children, so the collection is built during construction. An observer on each
 * model's Enabled flag calls UpdateUsedChannels, which recounts through a fresh channel service,
 * then adjusts the selection when a focus trigger Id is set. Adding is allowed while the enabled
 * count is below the total taken at construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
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
    public class GroupingTimerViewModel : FunctionalItemViewModelBase, IGroupingItemViewModel
    {
        /// <summary>
        /// Wraps the child view model collection in a Lazy. It is built on first read through the
        /// Children override, using the channels passed to the constructor.
        /// </summary>
        private readonly Lazy<IViewModelCollection<TimerViewModel>> children;
        private readonly IFunctionalChannelServiceFactory serviceFactory;
        private readonly IList<PropertyObserver<ITimerModel>> childrenObserver = new List<PropertyObserver<ITimerModel>>();
        private readonly IPhysicalDeviceModel physicalDeviceModel;

        public GroupingTimerViewModel(IPhysicalDeviceModel deviceModel, IObservableCollection<ITimerModel> channels,
            IViewModelCollectionFactory<ITimerModel, TimerViewModel> viewModelFactory,
            IFunctionalChannelServiceFactory channelServiceFactory, IFocusSelectionBuffer focusSelectionBuffer,
            Func<ICommand, Func<string>, ICommandMessageDecorator> createCommandMessageDecorator)
            : base(focusSelectionBuffer)
        {
            DisplayName = Resources.Resources.GroupingHeaderTimers;
            physicalDeviceModel = deviceModel;
            serviceFactory = channelServiceFactory;
            children = new Lazy<IViewModelCollection<TimerViewModel>>(() => viewModelFactory.Create(channels));
            // The total includes disabled timers and is not updated later. For example, 8 channels
            // with 3 enabled gives Max 8 and Used 3.
            MaxNumberOfItems = channels.Count();
            NumberOfUsedItems = channels.Count(ch => ch.Enabled);
            // Hides the expander when no timer is enabled and shows it otherwise.
            TreeItemExpanderVisibility = NumberOfUsedItems == 0 ? Visibility.Hidden : Visibility.Visible;
            AddCommand = createCommandMessageDecorator(new RelayCommand(CreateNewTimerChannel, CanCreateNewTimerChannel), () => GdsFunctionalChannels.Properties.Resources.NoChannelLeft);
            // Reads Children, which forces the Lazy to build the child collection here, before the
            // observers are attached.
            ApplyFilter();
            IsTreeItemExpanderExpanded = true;
            AddCommandString = Resources.Resources.CreateTimer;

            // Each observer watches only that model's Enabled property, so any change in that flag
            // triggers a recount.
            channels.ForEach(ch => childrenObserver.Add(new PropertyObserverFactory(new WeakPropertyChangedEventManagerProvider()).Create(ch, () => ch.Enabled, UpdateUsedChannels)));
            SetAutomationId(GetType().Name);
        }

        /// <summary>
        /// Exposes the lazily built collection as the base class's Children.
        /// </summary>
        public override IObservableCollection<IFunctionalItemViewModel> Children => children.Value;

        public string ChannelTypeUrn => "de.selsatia.schema.channels.Timer";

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

        public override void UpdateDetailView()
        {
        }

        /// <summary>
        /// Ignores the changed model and recounts all enabled timers through a fresh service. The
        /// count and expander visibility are updated before any selection change.
        /// </summary>
        private void UpdateUsedChannels(ITimerModel timerModel)
        {
            using (IFunctionalChannelService service = serviceFactory.Create())
            {
                NumberOfUsedItems = service.GetChannels<ITimerModel>(physicalDeviceModel).Count(ch => ch.Enabled);
                TreeItemExpanderVisibility = NumberOfUsedItems == 0 ? Visibility.Hidden : Visibility.Visible;
            }

            // Without a buffered focus Id there is no target to select, so the deselect step is
            // skipped as well.
            if (FocusAndSelectionTrigger.Id == null) return;

            // A timer that was just disabled is removed from the filtered view, so it loses its
            // selection.
            var oldItem = Children.OfType<TimerViewModel>().FirstOrDefault(vm => !vm.Model.Enabled && vm.IsTreeItemSelected);
            if (oldItem != null)
            {
                oldItem.IsTreeItemSelected = false;
            }

            // Selects the child whose model Id equals the focus trigger Id. If no child matches,
            // the selection is left unchanged.
            var newItem = Children.OfType<TimerViewModel>().FirstOrDefault(t => t.Model.Id.Equals(FocusAndSelectionTrigger.Id));

            if (newItem != null)
            {
                newItem.IsTreeItemSelected = true;
            }
        }

        private bool CanCreateNewTimerChannel(object obj)
        {
            using IFunctionalChannelService service = serviceFactory.Create();
            // The service count is current, but MaxNumberOfItems is fixed. For example, 8 enabled
            // of 8 gives 8 < 8, which is false, so the command cannot execute.
            return service.GetChannels<ITimerModel>(physicalDeviceModel).Count(ch => ch.Enabled) < MaxNumberOfItems;
        }

        private void ApplyFilter()
        {
            // The default view of the Children collection is cast to ListCollectionView so that
            // live filtering can be configured on it.
            var defaultView = (ListCollectionView)CollectionViewSource.GetDefaultView(Children);
            defaultView.IsLiveFiltering = true;
            // The filter keeps only children whose model is enabled.
            defaultView.Filter = o => ((TimerViewModel)o).Model.Enabled;
            // Registers the property path under Model from the resolved Enabled name, so the live
            // filter reacts to the same flag the predicate reads.
            defaultView.LiveFilteringProperties.Add("Model." + PropertyNameResolver.GetPropertyName((IChannelModel cm) => cm.Enabled));
        }

        private void CreateNewTimerChannel(object obj)
        {
            using var service = serviceFactory.Create();
            // Picks the first free timer among the device's timers; its EntityName feeds the
            // second service.
            IChannelModel channel = service.GetFirstFreeChannel(service.GetChannels<ITimerModel>(physicalDeviceModel));
            using var channelService = serviceFactory.Create(PropertyNameResolver.GetPropertyName(() => Properties.Resources.TimerAdded), channel.EntityName);
            // Enables a timer through the service created with the timer-added resource name. The
            // resulting Enabled change reaches UpdateUsedChannels through the observer.
            channelService.EnableChannel<ITimerModel>(physicalDeviceModel);
        }
    }
}
