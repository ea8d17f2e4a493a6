/*
 * View model for one alarm component in the diagnostics list, built on the shared diagnostics item
 * base. The constructor copies identity and location from the component model, then fills in the
 * name, icon, location, security area, type and data points. Property observers on the model keep
 * Name and HardwareId in step with later changes to the model's EntityName and HardwareId.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Location;
using Selsatia.Sollemex.Universal.Helper;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    public class AlarmDiagnosticsComponentViewModel : AlarmDiagnosticsItemViewModel, IAlarmDiagnosticsComponentViewModel
    {
        private readonly IVisualizationIconResolver visualizationIconResolver;
        private readonly IAlarmComponentService alarmComponentService;
        private readonly ILocationInfoHelper locationInfoHelper;

        public AlarmDiagnosticsComponentViewModel(
            IAlarmComponentModel alarmComponentModel,
            IRepositoryFactory repositoryFactory,
            IZoneService zoneService,
            ISetCategoryAndTypeService setCategoryAndTypeService,
            IVisualizationIconResolver visualizationIconResolver,
            IAlarmComponentService alarmComponentService,
            Func<IServiceObject, ILocationInfoHelper> locationInfoHelperCreator)
            : base(repositoryFactory, zoneService, setCategoryAndTypeService)
        {
            this.visualizationIconResolver = visualizationIconResolver;
            this.alarmComponentService = alarmComponentService;
            // The location helper is created from the component model here, before
            // UpdateLocationRepresentation runs below, because that method reads both of the
            // helper's location properties.
            locationInfoHelper = locationInfoHelperCreator(alarmComponentModel);

            Model = alarmComponentModel;
            Id = Model.Id;
            HardwareId = Model.HardwareId;
            UpdateLocationRepresentation();
            Initialize();
        }

        public IAlarmComponentModel Model { get; private set; }

        /// <summary>
        /// Sealed, so no subclass can override it, and the constructor call always runs this body,
        /// which copies the parent locations and the own location from the helper.
        /// </summary>
        protected sealed override void UpdateLocationRepresentation()
        {
            LocationNamesRepresentation = locationInfoHelper.ParentLocations;
            LocationName = locationInfoHelper.OwnLocation;
        }

        private void UpdateHardwareId()
        {
            HardwareId = Model.HardwareId;
        }

        private void Initialize()
        {
            Name = Model.EntityName;
            Icon = visualizationIconResolver.GetIconResourceKey(Model.IconId);
            InitLocationAndSecurityArea(Model);
            // The category callback is empty, so only the resolved type is written back to this
            // view model.
            SetCategoryAndTypeService.SetCategoryAndType(Model,
                _ =>
                {
                },
                type => Type = type,
                this
            );

            SetDatapoints();

            //Status/Name
            PropertyObserverFactory
                .CreateStatic(Model, () => Model.EntityName, _ => Name = Model.EntityName, false)
                .Register(this);

            //HardwareId
            PropertyObserverFactory
                .CreateStatic(Model, () => Model.HardwareId, _ => UpdateHardwareId(), false)
                .Register(this);
        }

        /// <summary>
        /// Resolves the component's property store channel through the alarm component service and
        /// builds DataPoints from it with the base class. Only then does it call
        /// InitDataPointInformation.
        /// </summary>
        private void SetDatapoints()
        {
            var channel = GetChannel();
            DataPoints = GetDataPoints(channel);

            InitDataPointInformation();
        }

        private IChannelModel GetChannel()
        {
            return alarmComponentService.GetComponentPropertyStoreChannel(Model);
        }
    }
}
