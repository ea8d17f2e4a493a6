/*
 * Wizard template that creates a building under the opened project with one distribution cabinet
 * inside it. Both are saved in one SaveChanges call tagged with the control-cabinet history key.
 * Title and Description come from localized resources.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LegacyModule.Properties;

namespace Sollemex.LegacyModule.Building.ViewModel.BuildingWizard
{
    public class WizardTemplateControlCabinet : BuildingWizardTemplateBase
    {
        private const string HistoryKey = "ChangeLogBuildingWizardControlCabinetCreated";

        public WizardTemplateControlCabinet(IRepositoryFactory repositoryFactory, ITypedElementTemplateFactory typedElementTemplateFactory)
            : base(repositoryFactory, typedElementTemplateFactory)
        {
        }

        public override string Title
        {
            get { return Resources.ControlCabinetWizardTemplateTitle; }
        }

        public override string Description
        {
            get { return Resources.ControlCabinetWizardTemplateDescription; }
        }

        public override void Execute()
        {
            // One repository holds both entities until the single save below, and it is disposed
            // when the block ends.
            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                var smartIndex = 0;
                // Pre-incrementing from 0 gives the building smart index 1.
                var building = TypedElementTemplateFactory.CreateBuilding(GetBuildingTypeString(TypedElementSubTypeEnum.Building),
                                                                          ++smartIndex);
                repository.Create(building);

                // The counter restarts for each parent, so the cabinet, as the building's first
                // child, also gets index 1. Its id is derived from building.Id, so the building
                // template has to exist before this call.
                smartIndex = 0;
                repository.Create(TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.DistributionCabinet,
                                                                           TypedElementRoomSubTypeEnum.None,
                                                                           GetBuildingTypeString(TypedElementSubTypeEnum.DistributionCabinet),
                                                                           building.Id,
                                                                           ++smartIndex));

                repository.SaveChanges(HistoryKey);
            }
        }
    }
}
