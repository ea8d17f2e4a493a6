/*
 * Prism module that wires the alarm system into the UI and the repository. Construction registers
 * a repository create hook, so it takes effect as soon as the module is built and before
 * Initialize runs. The hook links each new alarm sub-device to every existing security area.
 * Initialize places the alarm system tile in the project tiles region and six alarm-specific tiles
 * in their own region.
 */
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.View;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Prism.Modularity;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    public class AlarmSystemModule : IModule
    {
        private readonly IComponentContext container;

        private readonly IRegionManagerWrapper regionManager;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly ISecurityAreaService zoneService;

        /// <summary>
        /// The three association kinds created between a new alarm sub-device and each security
        /// area. Adding a name here adds one association per area for every device created
        /// afterwards.
        /// </summary>
        private readonly QualifiedName[] defaultDeviceToSecurityAreaAssociations = new QualifiedName[]
        {
            QualifiedName.U3GControlSystem_AlarmDevice_AlarmDevice_AlarmDevice_SecurityArea_2_ContainedInSubAlarmDeviceInSecurityAreaModel,
            QualifiedName.U3GControlSystem_AlarmDevice_Output_1_Output_1_SecurityArea_2_TargetsInSubAlarmDeviceOutput_1InSecurityAreaModel,
            QualifiedName.U3GControlSystem_AlarmDevice_Output_2_Output_2_SecurityArea_2_TargetsInSubAlarmDeviceOutput_2InSecurityAreaModel
        };

        public AlarmSystemModule(IComponentContext container, IRegionManagerWrapper regionManager,
            IRepositoryFactory repositoryFactory, ISecurityAreaService zoneService)
        {
            this.container = container;
            this.regionManager = regionManager;
            this.repositoryFactory = repositoryFactory;
            this.zoneService = zoneService;
            RegisterAction();
        }

        public void Initialize()
        {
            // The first registration places the entry tile among project tiles. The remaining six
            // all target the alarm system's own tile region.
            regionManager.RegisterViewWithRegion("ProjectTilesRegion", typeof(AlarmSystemTile));
            regionManager.RegisterViewWithRegion("AlarmSystemTilesRegion", typeof(SecurityAreasTile));
            regionManager.RegisterViewWithRegion("AlarmSystemTilesRegion", typeof(AlertSettingsTile));
            regionManager.RegisterViewWithRegion("AlarmSystemTilesRegion", typeof(GeneralSettingsTile));
            regionManager.RegisterViewWithRegion("AlarmSystemTilesRegion", typeof(RemoteAlarmTile));
            regionManager.RegisterViewWithRegion("AlarmSystemTilesRegion", typeof(IoConfigTile));
            regionManager.RegisterViewWithRegion("AlarmSystemTilesRegion", typeof(AlarmDiagnosticsTile));
        }

        private void CreateDefaultSecurityAssociationForAlarmSystemDeviceModel(IAlarmSystemSubDeviceModel device, IRepository repository)
        {
            // One association is created per area per kind. For example, 2 areas times 3 kinds
            // gives 6 associations. With no areas, nothing is linked.
            var securityAreas = zoneService.GetAllZones<ISecurityAreaModel>();
            foreach (var securityArea in securityAreas)
            {
                foreach (var association in defaultDeviceToSecurityAreaAssociations)
                {
                    repository.CreateAssociation(device, securityArea, association);
                }
            }
        }

        private void RegisterAction()
        {
            // Runs this method whenever the repository creates an IAlarmSystemSubDeviceModel.
            repositoryFactory.RegisterCreateAction<IAlarmSystemSubDeviceModel>(
                CreateDefaultSecurityAssociationForAlarmSystemDeviceModel
            );
        }
    }
}
