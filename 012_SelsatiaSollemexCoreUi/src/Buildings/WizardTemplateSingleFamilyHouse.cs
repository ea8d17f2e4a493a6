/*
 * Builds a fixed single-family house layout in one repository session: one building, three floors
 * under it, rooms on two of the floors and two children under the basement, then saves everything
 * in one call. Each element after the building takes its parent's Id, so parents are created
 * first. Each also gets a running sibling index and a snapshot of every logical name created so
 * far, kept in one shared list. SaveChanges runs only after every Create call has returned.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public class WizardTemplateSingleFamilyHouse : BuildingWizardTemplateBase
    {

        /// <summary>
        /// Passed to SaveChanges, so the whole layout is stored under this one key.
        /// </summary>
        private const string HistoryKey = "ChangeLogBuildingWizardSingleFamilyCreated";

        /// <summary>
        /// Adds no state of its own; every dependency goes to the base class.
        /// </summary>
        public WizardTemplateSingleFamilyHouse(IRepositoryFactory repositoryFactory,
            ITypedElementTemplateFactory typedElementTemplateFactory,
            IEnumerable<IZoneServiceAddOn> zoneServiceAddOns)
            : base(repositoryFactory, typedElementTemplateFactory, zoneServiceAddOns)
        { }

        public override string Title => Resources.Resources.SingleFamilyHouseWizardTemplateTitle;
        public override string Description => Resources.Resources.SingleFamilyHouseWizardTemplateDescription;

        public override void Execute()
        {
            // One repository serves every Create call and the final save. The using block disposes
            // it after SaveChanges, or when any step throws before it.
            using (var repository = RepositoryFactory.CreateRepository())
            {
                // Grows by one logical name per created element. Each factory call gets a ToArray
                // copy, so later additions don't change arrays already passed.
                IList<string> namesInFolder = new List<string>();


                // Pre-increment from 0 gives the building index 1. The building call gets no name
                // list, but its logical name still starts the list.
                var index0 = 0;
                var building = TypedElementTemplateFactory.CreateBuilding(GetBuildingTypeString(TypedElementSubTypeEnum.Building), ++index0);
                namesInFolder.Add(building.LogicalName);
                Create(repository, building);


                // Reset per parent so sibling indexes restart: second floor gets 1, first floor 2
                // and basement 3, all with building.Id as parent.
                index0 = 0;
                var secondFloor = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Floor, UiTypeEnum.Building, Resources.Resources.SecondFloor, building.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(secondFloor.LogicalName);
                Create(repository, secondFloor);

                var firstFloor = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Floor, UiTypeEnum.Building, Resources.Resources.FirstFloor, building.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(firstFloor.LogicalName);
                Create(repository, firstFloor);

                var basement = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Floor, UiTypeEnum.Building, Resources.Resources.Basement, building.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(basement.LogicalName);
                Create(repository, basement);

                // Four children of firstFloor with indexes 1 to 4. The UiTypeEnum argument, not
                // the variable name, sets each one's kind.
                index0 = 0;
                var room1 = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room, UiTypeEnum.Room, GetRoomTypeString(UiTypeEnum.Room), firstFloor.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(room1.LogicalName);
                Create(repository, room1);

                var room2 = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room, UiTypeEnum.Garage, GetRoomTypeString(UiTypeEnum.Garage), firstFloor.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(room2.LogicalName);
                Create(repository, room2);

                var room3 = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room, UiTypeEnum.RoomIorTypeI, GetRoomTypeString(UiTypeEnum.RoomIorTypeI), firstFloor.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(room3.LogicalName);
                Create(repository, room3);

                var garage1 = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room, UiTypeEnum.Aussenbereich, GetRoomTypeString(UiTypeEnum.Aussenbereich), firstFloor.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(garage1.LogicalName);
                Create(repository, garage1);

                // Three children of secondFloor with indexes 1 to 3.
                index0 = 0;
                var staircase2 = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room, UiTypeEnum.Room2, GetRoomTypeString(UiTypeEnum.Room2), secondFloor.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(staircase2.LogicalName);
                Create(repository, staircase2);

                var terrace2 = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room, UiTypeEnum.Garage2, GetRoomTypeString(UiTypeEnum.Garage2), secondFloor.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(terrace2.LogicalName);
                Create(repository, terrace2);

                var backYard2 = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room, UiTypeEnum.Aussenbereich2, GetRoomTypeString(UiTypeEnum.Aussenbereich2), secondFloor.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(backYard2.LogicalName);
                Create(repository, backYard2);



                // Basement children: a Garage-subtype element built with the building type string
                // at index 1, then a room at index 2.
                index0 = 0;
                var garage = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Garage, UiTypeEnum.Building, GetBuildingTypeString(TypedElementSubTypeEnum.Garage), basement.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(garage.LogicalName);
                Create(repository, garage);


                var backYard1 = TypedElementTemplateFactory.Create(TypedElementSubTypeEnum.Room, UiTypeEnum.Room1,GetRoomTypeString(UiTypeEnum.Room1), basement.Id, ++index0, namesInFolder.ToArray());
                namesInFolder.Add(backYard1.LogicalName);
                Create(repository, backYard1);


                // Single commit point for the whole layout; if any earlier call throws, this line
                // is skipped.
                repository.SaveChanges(HistoryKey);
            }
        }
    }
}
