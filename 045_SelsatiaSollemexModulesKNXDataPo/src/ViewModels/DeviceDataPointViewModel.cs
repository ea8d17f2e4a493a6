/*
 * Wraps one device data point model so a list can show it, filter it and edit its group addresses.
 * Either constructor wires the save command, sets the parent channel, the device and the KNX
 * system settings, and builds the display name. The first constructor finds the parents itself and
 * looks up the device and settings through a repository. The second takes them from the caller.
 * Both then set a sort index, a lazily loaded list of group address information and observers.
 * When an edited group address is parsed, the data type may be derived from or cleared on the
 * model before it is saved.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Parser;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Prism.Events;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

#endregion

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels
{
    /// <summary>
    /// ViewModel class for a device datapoint
    /// </summary>
    public class DeviceDataPointViewModel : GeneralDataPointViewModelBase<IDeviceDataPointModel>,
        IDeviceDataPointViewModel
    {
        private readonly IEntityLocalizerFactory _entityLocalizerFactory;
        private readonly IChannelService _channelService;
        private readonly IRepositoryFactory _repositoryFactory;
        private readonly IDataPointProducer _dataPointProducer;
        /// <summary>
        /// Not loaded until TrySetNewGroupAddress reads Value, so constructing many view models
        /// does not query group address information.
        /// </summary>
        private Lazy<IObservableCollection<IGroupAddressInformationModel>> _groupAddressInformationModels;

        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="dataPointModel">the model to display</param>
        /// <param name="selectionProvider">selection provider</param>
        /// <param name="dataPointUrnService">the datapint url service</param>
        /// <param name="eventAggregator">event aggregator</param>
        /// <param name="resultNotifier">provides a way to publish messages</param>
        /// <param name="repositoryFactory">Abstract factory for repositories.</param>
        /// <param name="dataPointLocalizationViewModelCreator">Factory for DataPointLocalizationViewModel</param>
        /// <param name="channelService">Provides info about a channel of a datapoint</param>
        /// <param name="localizerFactory">Used to create the localizer for the entity name.</param>
        /// <param name="groupAddressStyleService">Formatter of group addresses.</param>
        /// <param name="validator">Validator for data point properties</param>
        /// <param name="dataPointProducer">Updates the data point from group address information</param>
        /// <param name="groupAddressStyleObserverFactory">Factory for group address style observers</param>
        /// <param name="knx2GdsTypeMapper">Maps KNX types to GDS types</param>
        public DeviceDataPointViewModel(IDeviceDataPointModel dataPointModel,
            ISelectionProvider<IDeviceDataPointViewModel> selectionProvider,
            IEntityAddressingScheme dataPointUrnService,
            IEventAggregator eventAggregator,
            IAsyncResultNotifier resultNotifier,
            IRepositoryFactory repositoryFactory,
            Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
            IChannelService channelService,
            IEntityLocalizerFactory localizerFactory,
            IGroupAddressStyleService groupAddressStyleService,
            IDataPointPropertiesValidator validator,
            IKnx2GdsTypeMapper knx2GdsTypeMapper,
            IDataPointProducer dataPointProducer,
            IGroupAddressStyleObserverFactory groupAddressStyleObserverFactory)
            : base(repositoryFactory, validator, dataPointModel, dataPointUrnService,
                dataPointLocalizationViewModelCreator, eventAggregator, resultNotifier,
                null, knx2GdsTypeMapper, dataPointProducer, groupAddressStyleService)
        {
            // The order of these steps matters: commands first, then parents, and only then the
            // display name and repository lookups that read ParentChannel.
            _entityLocalizerFactory = localizerFactory;
            _dataPointProducer = dataPointProducer;
            _channelService = channelService;
            SelectionProvider = selectionProvider;
            _repositoryFactory = repositoryFactory;

            // Creates SaveCommand before anything else can trigger a save, such as
            // TrySetNewGroupAddress.
            InitCommands();
            // Sets ParentChannel, so LoadDisplayName can skip the channel service and the
            // repository lookup below has a channel to start from.
            InitParents();

            LoadDisplayName(dataPointModel, ParentChannel);

            using (var repository = _repositoryFactory.CreateRepository())
            {
                // Walks upward: the device is the parent of the channel, and the system settings
                // are the parent of that device, so SystemSettings depends on the line above.
                PhysicalDeviceModel = repository.GetParent<IPhysicalDeviceModel>(ParentChannel) as IPhysicalDeviceModel;
                // The observer registered below re-runs both group address refreshes whenever
                // GroupAddressStyle changes on these settings.
                SystemSettings = repository.GetParent<IKnxSystemSettingsModel>(PhysicalDeviceModel) as IKnxSystemSettingsModel;
                // Refresh group address display if the style changed
                PropertyObserverFactory.CreateStatic(SystemSettings, () => SystemSettings.GroupAddressStyle,
                    _ => RefreshGroupAddressDisplay(), true).Register(this);
            }

            // Runs after SystemSettings is assigned, because the lazy group address lookup it sets
            // up reads SystemSettings.
            CreateObserverAndSetAddressInformation(dataPointModel);
        }

        // Constructor for needed cases with parents already known
        public DeviceDataPointViewModel(IDeviceDataPointModel dataPointModel,
            IEnumerable<IIdObject> parentIDs,
            string displayChannelName,
            IPhysicalDeviceModel physicalDeviceModel,
            IChannelModel parentChannelModel,
            IKnxSystemSettingsModel systemSettings,
            ISelectionProvider<IDeviceDataPointViewModel> selectionProvider,
            IEntityAddressingScheme dataPointUrnService,
            IEventAggregator eventAggregator,
            IAsyncResultNotifier resultNotifier,
            IRepositoryFactory repositoryFactory,
            Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
            IChannelService channelService,
            IEntityLocalizerFactory localizerFactory,
            IGroupAddressStyleService groupAddressStyleService,
            IDataPointPropertiesValidator validator,
            IKnx2GdsTypeMapper knx2GdsTypeMapper,
            IDataPointProducer dataPointProducer,
            IGroupAddressStyleObserverFactory groupAddressStyleObserverFactory)
            : base(repositoryFactory, validator, dataPointModel, dataPointUrnService,
                dataPointLocalizationViewModelCreator, eventAggregator, resultNotifier,
                null, knx2GdsTypeMapper, dataPointProducer, groupAddressStyleService)
        {
            // For callers that already know the parents. Nothing is looked up from a repository
            // here, and the caller's values are used as given.
            _entityLocalizerFactory = localizerFactory;
            _dataPointProducer = dataPointProducer;
            _channelService = channelService;
            SelectionProvider = selectionProvider;
            _repositoryFactory = repositoryFactory;

            InitCommands();

            ParentIDs = parentIDs;
            // Set before LoadDisplayName, so a non-null channel from the caller avoids the channel
            // service lookup.
            ParentChannel = parentChannelModel;

            LoadDisplayName(dataPointModel, ParentChannel);

            // Taken from the caller, not from ParentChannel.EntityName as in InitParents.
            DisplayChannelName = displayChannelName;
            PhysicalDeviceModel = physicalDeviceModel;
            SystemSettings = systemSettings;

            CreateObserverAndSetAddressInformation(dataPointModel);
        }

        #endregion

        #region IDeviceDataPointViewModel implementation

        /// <summary>
        /// Assigned in CreateObserverAndSetAddressInformation from the channel's UI sort index and
        /// the data point index.
        /// </summary>
        public ISmartIndex SortIndex { get; set; }

        /// <summary>
        /// The parents to build the hierarchy
        /// </summary>
        public IEnumerable<IIdObject> ParentIDs { get; private set; }

        /// <summary>
        /// Gets or private sets the parent channel.
        /// </summary>
        public IChannelModel ParentChannel { get; private set; }

        /// <summary>
        /// Gets or sets the knx system settings model.
        /// </summary>
        public IKnxSystemSettingsModel SystemSettings { get; set; }

        /// <summary>
        /// Name of the parent in the tree.
        /// </summary>
        public string ParentName
        {
            // Backed by the base class property store, which raises change notification on Set.
            get => Get<string>(nameof(ParentName));
            set => Set(value, nameof(ParentName));
        }

        string IDataPointViewModel.DefaultValue
        {
            // Converts whatever the model holds to text and yields an empty string when there is
            // no default. The setter stores the raw string back on the model.
            get => Model.DefaultValue?.ToString() ?? string.Empty;
            set => Model.DefaultValue = value;
        }

        /// <summary>
        /// Gets the data point the view model is bound to.
        /// </summary>
        public IDeviceDataPointModel DataPointModel => Model as IDeviceDataPointModel;

        /// <summary>
        /// Displayname of the channel the datapoint belongs to
        /// </summary>
        public string DisplayChannelName
        {
            get => Get<string>(nameof(DisplayChannelName));
            set => Set(value, nameof(DisplayChannelName));
        }

        /// <summary>
        /// Gets or sets the data point name.
        /// </summary>
        public string DataPointName
        {
            get => Get<string>(nameof(DataPointName));
            set => Set(value, nameof(DataPointName));
        }

        /// <inheritdoc />
        public override string InputOutputName => ((INamedEntity)DataPointModel).EntityName;

        /// <summary>
        /// Tooltip for the Channel Displayname.
        /// </summary>
        public string Tooltip
        {
            get
            {
                // A DisplayName that is null, empty or only whitespace falls through to the
                // model's entity name. For example, "  " shows the entity name.
                if (!string.IsNullOrWhiteSpace(DisplayName))
                {
                    return DisplayName;
                }

                return ((INamedEntity)Model).EntityName;
            }
        }

        /// <summary>
        /// Returns the ValueType URN of the datapoint type.
        /// </summary>
        public string ValueTypeUrn => DataPointModel.ValueTypeUrn;

        /// <summary>
        /// Returns the datapoint type URN.
        /// </summary>
        public string DataPointTypeUrn => DataPointModel.Urn;

        /// <summary>
        /// Feature key deciding whether data points can persist their values
        /// </summary>
        protected override FeatureEnum DataPointsCanPersistValueFeatureKey { get; }

        /// <summary>
        /// Drag and drop information to show when this item is dragged
        /// </summary>
        public string DragDropMessage
        {
            get
            {
                // With a selection provider typed to device data point view models, the message is
                // built for this item, and each item is named by its model's entity name. Any
                // other provider supplies its own message.
                if (SelectionProvider is ISelectionProvider<IDeviceDataPointViewModel> flatSelectionProvider)
                {
                    return flatSelectionProvider.BuildDragDropMessage(this, m => ((INamedEntity)((IDeviceDataPointViewModel)m).Model).EntityName);
                }

                return SelectionProvider.DragDropMessage;
            }
        }

        #endregion

        /// <summary>
        /// Returns the name of as string.
        /// </summary>
        public override string ToString()
        {
            // For example, ParentName "Room" and DisplayName "Switch" give "Room\Switch". A null
            // ParentName is concatenated as empty, giving "\Switch".
            return ParentName + "\\" + DisplayName;
        }

        protected override bool MatchesSpecific(string filterString)
        {
            // The base match is tried first. The extra checks below only run when it fails.
            var matchesSpecific = base.MatchesSpecific(filterString);

            if (!matchesSpecific)
            {
                // Case-insensitive substring tests. A null value makes the ?. chain yield null,
                // and null >= 0 is false, so missing names simply don't match. For example, filter
                // "lig" matches the type name "Light".
                if (DataPointLocalization?.TypeName?.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }

                if (DisplayChannelName?.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }

                if (ParentName?.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }

            // Reached with false when none of the extra fields matched, or with true from the base
            // check.
            return matchesSpecific;
        }

        #region Private Methods

        /// <summary>
        /// Parses the new value as a group address and passes its numeric address to setValue. It
        /// reports whether parsing succeeded, but still runs the data type step and the save either
        /// way.
        /// </summary>
        protected override bool TrySetNewGroupAddress(object newValue, Action<ushort> setValue)
        {
            var handled = false;
            if (GroupAddressValue.TryParse(newValue.ToString(), out var groupAddress))
            {
                setValue(groupAddress.Address);
                handled = true;
            }
            // A data point with no KNX data type takes one from the group address information
            // entry whose Value equals the new address. If there is no such entry, the model is
            // left unchanged.
            if (string.IsNullOrEmpty(Model.DataTypeKnx))
            {
                // Reading Value here loads the collection from the repository the first time.
                var gaInfoModel = _groupAddressInformationModels.Value?
                    .FirstOrDefault(y => y.Value == groupAddress.Address);
                if (gaInfoModel != null)
                {
                    _dataPointProducer.UpdateDataPointByAddressInformation(Model, gaInfoModel);
                }
            }
            else
            {
                // Runs after setValue, so it sees the updated address. When both read and write
                // addresses are 0, the KNX data type and its string form are cleared.
                if (Model.ReadGroupAddress == 0 && Model.WriteGroupAddress == 0)
                {
                    Model.DataTypeKnx = string.Empty;
                    Model.DataTypeKnxString = string.Empty;
                }
            }

            // save the changed model
            SaveCommand.Execute(null);
            // The model is saved before this value is returned, whether or not parsing succeeded.
            return handled;
        }

        private void CreateObserverAndSetAddressInformation(IDeviceDataPointModel dataPointModel)
        {
            // The key is "channel sort index.data point index". For example, channel index 3 and
            // data point index 12 give "3.12", and a missing channel or model counts as 0. The
            // setter callback does nothing.
            SortIndex = new SmartIndex(() => $"{ParentChannel?.UiSortIndex ?? 0}.{dataPointModel?.Index ?? 0}", _ => { });

            // Opens a repository only at first access and reads SystemSettings at that moment.
            _groupAddressInformationModels = new Lazy<IObservableCollection<IGroupAddressInformationModel>>(() =>
            {
                using (var repository = _repositoryFactory.CreateRepository())
                {
                    return repository.GetChildCollection<IGroupAddressInformationModel>(
                        SystemSettings, QualifiedName.KnxGroupAddressInformations);
                }
            });

            // force filtering to recalculate list after changing values
            PropertyObserverFactory.CreateStatic(this, () => ReadGroupAddressStyledValue,
                _ => { EventAggregatorInstance.GetEvent<FilterDeviceDatapointsEvent>()?.Publish(new SelsatiaEventArgs { Any = null }); }, false).Register(this);
            // Changes to the read and write styled values both publish the same filter event with
            // a null payload, so the list re-filters after an address edit.
            PropertyObserverFactory.CreateStatic(this, () => WriteGroupAddressStyledValue,
                _ => { EventAggregatorInstance.GetEvent<FilterDeviceDatapointsEvent>()?.Publish(new SelsatiaEventArgs { Any = null }); }, false).Register(this);
        }

        /// <summary>
        /// Loads the display name of the data point. It will be NameOfHostingChannel"\"NameOfDatapoint. 
        /// </summary>
        private void LoadDisplayName(IDataPointModel associatedDataPoint, IChannelModel model)
        {
            // A channel passed in is used as is. Otherwise the hosting channel is asked from the
            // channel service.
            var channelModel = model ?? _channelService.GetHostingChannel(associatedDataPoint);
            // DisplayName is assigned through the callback, not from a return value.
            _entityLocalizerFactory.Create(channelModel, associatedDataPoint,
                value => DisplayName = value, this);
        }

        private void InitCommands()
        {
            // Each execution opens its own repository, updates and saves the current Model, then
            // disposes the repository.
            SaveCommand = new RelayCommand(_ =>
            {
                using (var repository = _repositoryFactory.CreateRepository())
                {
                    repository.UpdateAndSave<IDataPointModel>(Model);
                }
            }, false);
        }

        private void InitParents()
        {
            // Derived from the model itself, unlike the second constructor, which receives these
            // values.
            ParentChannel = GetParentChannel(Model);

            ParentIDs = GetParents(Model).ToArray();
            // Stays null when there is no parent channel.
            DisplayChannelName = ParentChannel?.EntityName;
        }

        private void RefreshGroupAddressDisplay()
        {
            // Refreshes read and write displays together, so both follow a style change.
            RefreshReadGroupAddressDisplay();
            RefreshWriteGroupAddressDisplay();
        }

        #endregion
    }
}
