/*
 * Wizard template that lays out a single-family house: a building under the opened project, three
 * floors under the building, and fixed rooms plus a distribution cabinet under the floors. The
 * typed-element factory builds each entity, and each one is queued with repository.Create. Parents
 * are always made before their children, because a child's id is derived from its parent's Id.
 * Before each parent's children, a smartIndex counter is reset to 0 and then pre-incremented for
 * each child, so siblings are numbered from 1. Everything is saved once at the end under the
 * single-family history key.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LegacyModule.Building.ViewModel.BuildingWizard
{
    public class WizardTemplateSingleFamilyHouse : BuildingWizardTemplateBase
    {
        private const string HistoryKey = "ChangeLogBuildingWizardSingleFamilyCreated";

        public WizardTemplateSingleFamilyHouse(IRepositoryFactory repositoryFactory, ITypedElementTemplateFactory typedElementTemplateFactory)
             : base(repositoryFactory, typedElementTemplateFactory)
        {
        }

        public override string Title
        {
            get { return Properties.Resources.SingleFamilyHouseWizardTemplateTitle; }
        }

        public override string Description
        {
            get { return Properties.Resources.SingleFamilyHouseWizardTemplateDescription; }
        }

        public override void Execute()
        {
            using (IRepository repository = RepositoryFactory.CreateRepository())
            {
                // The building is the only child of the project made here, so it gets index 1.
                var smartIndex = 0;
                var building = TypedElementTemplateFactory.CreateBuilding(GetBuildingTypeString(TypedElementSubTypeEnum.Building), ++smartIndex);
                repository.Create(building);

                // The floors are kept in variables because their Ids are the parents of the rooms
                // below. They are numbered top down: floor1, named by the SecondFloor resource,
                // gets 1; floor2, named by FirstFloor, gets 2; floor3, named by Basement, gets 3.
                smartIndex = 0;
                IDynamicTemplate floor1 = TypedElementTemplateFactory.Create(
                    TypedElementSubTypeEnum.Floor, TypedElementRoomSubTypeEnum.None, Sollemex.LegacyModule.Contracts.Properties.Resources.SecondFloor, building.Id, ++smartIndex);
                repository.Create(floor1);

                IDynamicTemplate floor2 = TypedElementTemplateFactory.Create(
                    TypedElementSubTypeEnum.Floor, TypedElementRoomSubTypeEnum.None, Sollemex.LegacyModule.Contracts.Properties.Resources.FirstFloor, building.Id, ++smartIndex);
                repository.Create(floor2);

                IDynamicTemplate floor3 = TypedElementTemplateFactory.Create(
                    TypedElementSubTypeEnum.Floor, TypedElementRoomSubTypeEnum.None, Sollemex.LegacyModule.Contracts.Properties.Resources.Basement, building.Id, ++smartIndex);
                repository.Create(floor3);


                // Create EG children
                smartIndex = 0;
                // floor2, the FirstFloor entity, gets four rooms indexed 1 to 4. Each room has
                // Subtype Room, its own room subtype as Roomtype, and that subtype's display text
                // as its name.
                repository.Create(TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room,
                                                                     TypedElementRoomSubTypeEnum.Outdoor,
                                                                     GetRoomTypeString(TypedElementRoomSubTypeEnum.Outdoor),
                                                                     floor2.Id, ++smartIndex));

                repository.Create(TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room,
                                                                     TypedElementRoomSubTypeEnum.Corridor,
                                                                     GetRoomTypeString(TypedElementRoomSubTypeEnum.Corridor),
                                                                     floor2.Id, ++smartIndex));

                repository.Create(TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room,
                                                                    TypedElementRoomSubTypeEnum.Washroom,
                                                                    GetRoomTypeString(TypedElementRoomSubTypeEnum.Washroom),
                                                                     floor2.Id, ++smartIndex));

                repository.Create(TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room,
                                                                     TypedElementRoomSubTypeEnum.LivingRoom,
                                                                     GetRoomTypeString(TypedElementRoomSubTypeEnum.LivingRoom),
                                                                     floor2.Id, ++smartIndex));

                // Create OG children
                smartIndex = 0;
                // floor1, named by SecondFloor, gets BedroomParents, BedroomKids and Bathroom,
                // indexed 1 to 3.
                repository.Create(TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room,
                                                                     TypedElementRoomSubTypeEnum.BedroomParents,
                                                                     GetRoomTypeString(TypedElementRoomSubTypeEnum.BedroomParents),
                                                                     floor1.Id, ++smartIndex));

                repository.Create(TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room,
                                                                     TypedElementRoomSubTypeEnum.BedroomKids,
                                                                     GetRoomTypeString(TypedElementRoomSubTypeEnum.BedroomKids),
                                                                     floor1.Id, ++smartIndex));

                repository.Create(TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room,
                                                                     TypedElementRoomSubTypeEnum.Bathroom,
                                                                     GetRoomTypeString(TypedElementRoomSubTypeEnum.Bathroom),
                                                                     floor1.Id, ++smartIndex));

                // Create UG children
                smartIndex = 0;
                // The basement's distribution cabinet is not a room, so it takes Roomtype None and
                // its name comes from GetBuildingTypeString. It still shares the counter with the
                // following room, so the cabinet gets 1 and the wash-machine room gets 2.
                repository.Create(TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.DistributionCabinet,
                                                                     TypedElementRoomSubTypeEnum.None,
                                                                     GetBuildingTypeString(TypedElementSubTypeEnum.DistributionCabinet),
                                                                     floor3.Id, ++smartIndex));

                repository.Create(TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room,
                                                                     TypedElementRoomSubTypeEnum.WashMachine,
                                                                     GetRoomTypeString(TypedElementRoomSubTypeEnum.WashMachine),
                                                                     floor3.Id, ++smartIndex));

                // A single SaveChanges call with the history key follows all thirteen Create
                // calls: one building, three floors and nine children.
                repository.SaveChanges(HistoryKey);
            }
        }
    }
}
