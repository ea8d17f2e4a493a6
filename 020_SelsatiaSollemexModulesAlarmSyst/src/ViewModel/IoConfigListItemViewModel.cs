/*
 * List entry for one device or alarm component in the I/O configuration. On construction it
 * resolves an icon key and builds one details view model per input or output channel of the
 * entity. It then sorts and groups those in the collection's default view and selects the first
 * one. For a physical device the channels come from its alarm-system sub-device; for any other
 * entity they come from the entity itself. A property observer calls OnModelEntityNameChanged
 * whenever the model's EntityName changes.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Icons;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
    using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;

    public partial class IoConfigListItemViewModel : NotifyBindableBase, IIoConfigListItemViewModel
    {
        private readonly IChannelService channelService;
        private readonly IDevicesCollectionProvider deviceProvider;
        private readonly Func<IInputChannelModel, IInputConfigDetailsViewModel> inputChannelViewModelCollectionFactory;
        private readonly IEntityModel model;
        /// <summary>
        /// The second argument tells the output details view model whether the owning entity is a
        /// physical device.
        /// </summary>
        private readonly Func<IOutputChannelModel, bool, IOutputConfigDetailsViewModel> outputChannelViewModelCollectionFactory;
        private readonly ICollectionViewProvider collectionViewSourceProvider;
        private readonly IVisualizationIconResolver visualizationIconResolver;
        private readonly IDeviceIconReceiver deviceIconReceiver;

        public IoConfigListItemViewModel(IEntityModel model, IDevicesCollectionProvider deviceProvider,
            IChannelService channelService,
            Func<IInputChannelModel, IInputConfigDetailsViewModel> inputChannelViewModelCollectionFactory,
            Func<IOutputChannelModel, bool, IOutputConfigDetailsViewModel> outputChannelViewModelCollectionFactory, ICollectionViewProvider collectionViewSourceProvider
            , IVisualizationIconResolver visualizationIconResolver, IDeviceIconReceiver deviceIconReceiver)
        {
            this.collectionViewSourceProvider = collectionViewSourceProvider;
            this.visualizationIconResolver = visualizationIconResolver;
            this.deviceIconReceiver = deviceIconReceiver;
            this.outputChannelViewModelCollectionFactory = outputChannelViewModelCollectionFactory;
            this.inputChannelViewModelCollectionFactory = inputChannelViewModelCollectionFactory;
            this.channelService = channelService;
            this.deviceProvider = deviceProvider;
            // Stored before the observer below is registered, because the observer reads
            // EntityName through this field.
            this.model = model;
            //// create observer for model changes

            //// ... update entity name... applies to all models
            PropertyObserverFactory.CreateStatic(
                this.Model,
                () => this.model.EntityName,
                this.OnModelEntityNameChanged, false)
                .Register(this);

            this.Icon1ResourceKey = this.GetIconResourceKey(model);

            // Channels must exist before ApplySorting and SetDefaultSelectedChannel, which both
            // work on this collection.
            this.Channels = this.CreateChannelViewModels();

            this.ApplySorting();

            // Picks the first channel in creation order, which is the order returned by
            // GetChannels, not the sorted view order; with no channels the selection is null.
            this.SetDefaultSelectedChannel();
        }

        public IEntityModel Model => this.model;
        /// <summary>
        /// Component models sort by their type URN; devices, and components whose TypeUrn is null,
        /// fall back to "device".
        /// </summary>
        public string SortKey => (this.Model as IAlarmComponentModel)?.TypeUrn ?? "device";

        public IIdObject Id => this.Model.Id;
        public ObservableCollection<IListItemViewModel> Channels { get; }

        public IListItemViewModel SelectedChannel
        {
            get => this.Get<IListItemViewModel>();
            set => this.Set(value);
        }

        public string DisplayName => this.model.EntityName;
        public string Icon1ResourceKey { get; }

        public bool ShowIcon2 => false;
        public string Icon2ResourceKey => null;

        /// <summary>
        /// Returns null when the model is not a T.
        /// </summary>
        public T GetModel<T>() where T : class
        {

            return this.Model as T;
        }

        /// <summary>
        /// A null id, or an id matching no channel, leaves the current selection unchanged.
        /// Matching calls channelId.Equals on each channel's Id, and the first match wins.
        /// </summary>
        public void SetSelectedChannelById(IIdObject channelId)
        {
            if (channelId != null)
            {
                var selectedChannel = this.Channels
                    .FirstOrDefault(channel => channelId.Equals(channel.Id));

                if (selectedChannel != null)
                {
                    this.SelectedChannel = selectedChannel;
                }
            }
        }

        /// <summary>
        /// A channel implementing both IInputChannelModel and IOutputChannelModel yields two
        /// entries, one from each factory; a channel implementing neither is skipped.
        /// </summary>
        private ObservableCollection<IListItemViewModel> CreateChannelViewModels()
        {
            var channelViewModels = new SelsatiaObservableCollection<IListItemViewModel>();
            var channels = this.GetChannelsFromModel();

            foreach (var channel in channels)
            {
                if (channel is IInputChannelModel inputModel)
                {
                    var ioConfigDetailsViewModel =
                        this.inputChannelViewModelCollectionFactory.Invoke(inputModel);
                    channelViewModels.Add(ioConfigDetailsViewModel);
                }

                if (channel is IOutputChannelModel outputModel)
                {
                    var ioConfigDetailsViewModel =
                        this.outputChannelViewModelCollectionFactory.Invoke(outputModel,
                            this.Model is IPhysicalDeviceModel);
                    channelViewModels.Add(ioConfigDetailsViewModel);
                }
            }

            return channelViewModels;
        }

        /// <summary>
        /// For a physical device the host is its single alarm-system sub-device: SingleOrDefault
        /// yields null when there is none and throws when there is more than one. Any other model
        /// must implement IServiceObject, or the cast throws.
        /// </summary>
        private IEnumerable<IChannelModel> GetChannelsFromModel()
        {
            var channelHost = this.Model is IPhysicalDeviceModel
                ? this.deviceProvider
                    .GetSubDevices<IAlarmSystemSubDeviceModel>((IPhysicalDeviceModel)this.model, null)
                    .SingleOrDefault()
                : (IServiceObject)this.Model;
            return this.channelService.GetChannels((IServiceObject)channelHost);
        }

        private void ApplySorting()
        {
            // Sorting and grouping are added to the default view obtained from the provider, so
            // Channels itself keeps its creation order.
            var defaultView = this.collectionViewSourceProvider.GetDefaultView(this.Channels);
            // The sort path is a string resolved at runtime against each item, so it relies on
            // every item exposing Model.LogicalName.
            defaultView.SortDescriptions.Add(new SortDescription("Model.LogicalName", ListSortDirection.Ascending));

            // The group property name is taken from an expression on the base details view model,
            // so it follows a rename of GroupName.
            var groupDescription = new PropertyGroupDescription(PropertyNameResolver.GetPropertyName<IoConfigDetailsViewModelBase<IChannelModel>>(i => i.GroupName));
            defaultView.GroupDescriptions.Add(groupDescription);
        }

        private void SetDefaultSelectedChannel()
        {
            this.SelectedChannel = this.Channels?
                .FirstOrDefault();
        }

        /// <summary>
        /// Devices get their icon by device type and alarm components by icon id, with the device
        /// check first; any other entity gets an empty key.
        /// </summary>
        private string GetIconResourceKey(IEntityModel entityModel)
        {
            var deviceModel = entityModel as IPhysicalDeviceModel;
            if (deviceModel != null)
            {
                return this.deviceIconReceiver.GetDeviceIconResource(deviceModel.Type);
            }

            var alarmComponentModel = entityModel as IAlarmComponentModel;
            if (alarmComponentModel != null)
            {
                return this.visualizationIconResolver.GetIconResourceKey(alarmComponentModel.IconId);
            }

            return string.Empty;
        }
    }
}
