namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Data;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Views;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Items;
    using Prism.Regions;
    using SollemexResources = Properties.Resources;
    using UniversalResources = Selsatia.Sollemex.Universal.Properties.Resources;

    /// <summary>
    /// Tree group for switch-time-set channels: lists only enabled channels, shows used versus
    /// available counts and enables the next free channel on request.
    /// </summary>
    public class GroupingSwitchTimeSetViewModel : FunctionalItemViewModelBase, IGroupingItemViewModel
    {
        /// <summary> The service factory. </summary>
        private readonly IFunctionalChannelServiceFactory serviceFactory;

        /// <summary> The device model. </summary>
        private readonly IPhysicalDeviceModel physicalDeviceModel;

        /// <summary> The children observer. </summary>
        private readonly IList<PropertyObserver<ISwitchTimeSetModel>> childrenObserver = new List<PropertyObserver<ISwitchTimeSetModel>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupingSwitchTimeSetViewModel" /> class.
        /// </summary>
        /// <param name="deviceModel">
        /// The device Model.
        /// </param>
        /// <param name="channels">
        /// The channel.
        /// </param>
        /// <param name="viewModelFactory">
        /// The view Model Factory.
        /// </param>
        /// <param name="channelServiceFactory">
        /// The Function channel Service Factory.
        /// </param>
        /// <param name="focusSelectionBuffer">
        /// The focus Selection Buffer.
        /// </param>
        /// <param name="createCommandMessageDecorator">
        /// The create Command Message Decorator.
        /// </param>
        public GroupingSwitchTimeSetViewModel(
            IPhysicalDeviceModel deviceModel,
            IObservableCollection<ISwitchTimeSetModel> channels,
            IViewModelCollectionFactory<ISwitchTimeSetModel, SwitchTimeSetViewModel> viewModelFactory,
            IFunctionalChannelServiceFactory channelServiceFactory,
            IFocusSelectionBuffer focusSelectionBuffer,
            Func<System.Windows.Input.ICommand, Func<string>, ICommandMessageDecorator> createCommandMessageDecorator)
            : base(focusSelectionBuffer)
        {
            this.physicalDeviceModel = deviceModel;
            this.serviceFactory = channelServiceFactory;
            this.DisplayName = Resources.Resources.GroupingHeaderSwitchTimeSets;
            this.Children = viewModelFactory.Create(channels);
            // The total channel count is fixed here as the upper limit; channels added to the
            // collection later are not counted.
            this.MaxNumberOfItems = channels.Count();
            this.NumberOfUsedItems = channels.Count(ch => ch.Enabled);
            // An empty group hides its expander; UpdateUsedChannels keeps this in step when the
            // count changes.
            this.TreeItemExpanderVisibility = this.NumberOfUsedItems == 0 ? Visibility.Hidden : Visibility.Visible;
            this.AddCommand = createCommandMessageDecorator(
                new RelayCommand(this.CreateNewSwitchTimeSetChannel, this.CanCreateNewSwitchTimeSetChannel),
                () => SollemexResources.NoChannelLeft);

            this.ApplyFilter();

            this.IsTreeItemExpanderExpanded = true;
            this.AddCommandString = Resources.Resources.CreateSwitchTimeSet;
            // One observer per channel calls UpdateUsedChannels whenever that channel's Enabled
            // changes; the list keeps the observers referenced for the lifetime of this view
            // model.
            channels.ForEach(ch => this.childrenObserver.Add(
                new PropertyObserverFactory(new WeakPropertyChangedEventManagerProvider()).Create(ch, () => ch.Enabled, this.UpdateUsedChannels)));
            SetAutomationId(this.GetType().Name);
        }

        /// <summary>
        /// Gets the number of used items.
        /// </summary>
        public int NumberOfUsedItems
        {
            get => this.Get<int>();

            private set => this.Set(value);
        }

        /// <summary>
        /// Gets the maximum number of items.
        /// </summary>
        public int MaxNumberOfItems
        {
            get => this.Get<int>();

            private set => this.Set(value);
        }

        /// <summary>
        /// Gets the channel type URN.
        /// </summary>
        public string ChannelTypeUrn => "de.selsatia.schema.channels.SwitchTimeSet";

        /// <summary>
        /// Default Update Detail View.
        /// </summary>
        public override void UpdateDetailView()
        {
            // Do Nothing.
        }

        /// <summary>
        /// Applies a live filter that shows only enabled channels.
        /// </summary>
        private void ApplyFilter()
        {
            // The cast assumes the default view over Children is a ListCollectionView; another
            // view type would throw here.
            var collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.Children);
            collectionView.IsLiveFiltering = true;
            // Every child is assumed to be a SwitchTimeSetViewModel; any other item type would
            // make the filter throw.
            collectionView.Filter = o => ((SwitchTimeSetViewModel)o).Model.Enabled;
            // Live filtering re-evaluates an item only when a listed property changes, so without
            // "Model.Enabled" a channel enabled or disabled later would keep its old visibility.
            collectionView.LiveFilteringProperties.Add("Model." + PropertyNameResolver.GetPropertyName<IChannelModel>(cm => cm.Enabled));
        }

        /// <summary>
        /// Updates the used channels.
        /// </summary>
        /// <param name="switchTimeSetModel">The switch time set model.</param>
        private void UpdateUsedChannels(ISwitchTimeSetModel switchTimeSetModel)
        {
            using (IFunctionalChannelService service = this.serviceFactory.Create())
            {
                // The count is read again through a fresh service instead of the changed model
                // alone, so it reflects every channel of the device. For example, with 3 of 8
                // enabled and one more switched on, it becomes 4.
                this.NumberOfUsedItems = service.GetChannels<ISwitchTimeSetModel>(this.physicalDeviceModel).Count(ch => ch.Enabled);
                this.TreeItemExpanderVisibility = this.NumberOfUsedItems == 0 ? Visibility.Hidden : Visibility.Visible;
            }

            // A channel that was just disabled is filtered out of the view, so its selection is
            // cleared to avoid keeping a hidden item selected.
            var channel = this.Children.OfType<SwitchTimeSetViewModel>().FirstOrDefault(vm => vm.Model.Enabled == false && vm.IsTreeItemSelected);
            if (channel != null)
            {
                channel.IsTreeItemSelected = false;
            }

            // The channel matching the buffered focus id is selected, so a newly enabled channel
            // becomes the selected tree item.
            var foundElement = this.Children.OfType<SwitchTimeSetViewModel>()
                .FirstOrDefault(t => t.Model.Id.Equals(this.FocusAndSelectionTrigger.Id));

            if (foundElement != null)
            {
                foundElement.IsTreeItemSelected = true;
            }
        }

        #region CanCreateChannel

        /// <summary>
        /// Command to add an instance.
        /// </summary>
        /// <param name="obj">Activate command can be performed if there is a free channel left.</param>
        /// <returns>If the create command could be performed.</returns>
        private bool CanCreateNewSwitchTimeSetChannel(object obj)
        {
            using (IFunctionalChannelService service = this.serviceFactory.Create())
            {
                // True only while fewer channels are enabled than exist. For example, with
                // MaxNumberOfItems 8 the command is available at 7 enabled and not at 8.
                return service.GetChannels<ISwitchTimeSetModel>(this.physicalDeviceModel).Count(ch => ch.Enabled) < this.MaxNumberOfItems;
            }
        }

        #endregion

        #region CreateChannel

        /// <summary>
        /// Creates a new Switch Time Set channel.
        /// </summary>
        /// <param name="obj">not used by this implementation</param>
        private void CreateNewSwitchTimeSetChannel(object obj)
        {
            using (IFunctionalChannelService channelService = this.serviceFactory.Create())
            {
                // The first free channel is looked up only to supply its entity name to the second
                // service below.
                var channel = channelService.GetFirstFreeChannel<ISwitchTimeSetModel>(
                    channelService.GetChannels<ISwitchTimeSetModel>(this.physicalDeviceModel));
                // This service is created with the added-message resource name and the channel's
                // entity name, and it is the one that enables the channel.
                using (IFunctionalChannelService service = this.serviceFactory.Create(PropertyNameResolver.GetPropertyName(() => SollemexResources.SwitchTimeSetAdded), channel.EntityName))
                {
                    service.EnableChannel<ISwitchTimeSetModel>(this.physicalDeviceModel);
                }
            }
        }

        #endregion
    }
}
