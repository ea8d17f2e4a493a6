/*
 * Builds the diagnostics row for one alarm device on top of the shared item base class. The
 * constructor stores the services, makes a location helper for the device, fills the location
 * texts and then runs Initialize. Initialize sets the name, icon, location and security area, and
 * the type. It then finds the device's alarm control unit channel and its data points, and
 * registers for their monitored values. The displayed name follows later changes of the device's
 * entity name.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Location;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;


using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    public class AlarmDiagnosticsDeviceViewModel : AlarmDiagnosticsItemViewModel, IAlarmDiagnosticsDeviceViewModel
    {
        #region Fields
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IChannelService channelService;
        private readonly IDeviceIconReceiver deviceIconReceiver;
        private readonly ILocationInfoHelper locationInfoHelper;
        #endregion

        #region C'tor
        /// <summary>
        /// The location helper must be created before UpdateLocationRepresentation runs, because
        /// that override reads it straight away. Initialize comes last because it needs Model to be
        /// set.
        /// </summary>
        public AlarmDiagnosticsDeviceViewModel(IPhysicalDeviceModel alarmDevice, IRepositoryFactory repositoryFactory, IZoneService zoneService, ISetCategoryAndTypeService setCategoryAndTypeService, IDevicesCollectionProvider devicesCollectionProvider, IChannelService channelService, Func<IServiceObject, ILocationInfoHelper> locationInfoHelperCreator, IDeviceIconReceiver deviceIconReceiver)
            : base(repositoryFactory, zoneService, setCategoryAndTypeService)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.channelService = channelService;
            this.deviceIconReceiver = deviceIconReceiver;
            locationInfoHelper = locationInfoHelperCreator(alarmDevice);
            Model = alarmDevice;
            Id = Model.Id;
            UpdateLocationRepresentation();
            Initialize();
        }
        #endregion

        #region IAlarmDiagnosticsDeviceViewModel
        public IPhysicalDeviceModel Model
        {
            get;
            set;
        }
        #endregion

        #region update methods
        /// <summary>
        /// Sealed because the base constructor chain and this constructor call it. It copies the
        /// helper's parent location names and own location name into the bound properties.
        /// </summary>
        protected sealed override void UpdateLocationRepresentation()
        {
            LocationNamesRepresentation = locationInfoHelper.ParentLocations;
            LocationName = locationInfoHelper.OwnLocation;
        }
        #endregion

        private void Initialize()
        {
            Name = Model.EntityName;
            Icon = deviceIconReceiver.GetDeviceIconResource(Model.Type);
            InitLocationAndSecurityArea(Model);
            // Only the type callback is used; the category result is discarded.
            SetCategoryAndTypeService.SetCategoryAndType(Model, _ =>
            {
            }, type => Type = type, this);
            SetDatapoints();
            PropertyObserverFactory.CreateStatic(Model, () => Model.EntityName, _ => Name = Model.EntityName).Register(this);
        }

        /// <summary>
        /// DataPoints must be assigned before InitDataPointInformation, which looks each monitored
        /// point up by logical name in that sequence.
        /// </summary>
        private void SetDatapoints()
        {
            var channel = GetChannel();
            DataPoints = GetDataPoints(channel);
            InitDataPointInformation();
        }

        /// <summary>
        /// Takes the sub-device whose system type is Alarm and then, from its channels, the one
        /// with the control-unit type URN. SingleOrDefault gives null when there is no match and
        /// throws when there is more than one. A null channel leads GetDataPoints to return an
        /// empty list.
        /// </summary>
        private IChannelModel GetChannel()
        {
            var subDevice = devicesCollectionProvider.GetSubDevicesBy<ISubDeviceModel>(Model, device => device.SystemType.Equals(SystemTypeEnum.Alarm)).SingleOrDefault();
            return channelService.GetChannels(subDevice).SingleOrDefault(channel => channel.TypeUrn.Equals("de.selsatia.schema.channels.Alarm.ControlUnit"));
        }
    }
}
