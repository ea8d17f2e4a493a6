/*
 * Lists the templates offered in the building tile container: building-level elements, standard
 * room types and commercial room types. Each property is an iterator, so every enumeration creates
 * new view model instances. They come out in the order of the backing array, and nothing is cached
 * between calls.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public class BuildingTileContainerConfiguration : IBuildingTileContainerConfiguration
    {
        private readonly TypedElementSubTypeEnum[] buildingTemplates = new[] { TypedElementSubTypeEnum.Building, TypedElementSubTypeEnum.ElectricityMeter, TypedElementSubTypeEnum.GasMeter, TypedElementSubTypeEnum.HeatMeter, TypedElementSubTypeEnum.WaterMeter, TypedElementSubTypeEnum.Outdoor };
        private readonly UiTypeEnum[] roomTemplates = new[] { UiTypeEnum.Office, UiTypeEnum.Bathroom, UiTypeEnum.Corridor, UiTypeEnum.LivingRoom, UiTypeEnum.MediaRoom, UiTypeEnum.ConferenceRoom, UiTypeEnum.VisitorsToilet, UiTypeEnum.Bedroom, UiTypeEnum.StoreRoom, UiTypeEnum.Workroom };
        private readonly UiTypeEnum[] commercialRoomTypes = new[] { UiTypeEnum.CommercialArea, UiTypeEnum.FastFoodRestaurant, UiTypeEnum.Pharmacy, UiTypeEnum.SelfServiceLaundry, UiTypeEnum.Group, UiTypeEnum.Post, UiTypeEnum.RestaurantPub };

        public IEnumerable<ITypedElementBase> BuildingTemplates
        {
            get
            {
                foreach (var subType in buildingTemplates)
                {
                    // Subtypes for which CanContainDevices returns true become room templates with
                    // no UI subtype; the others become plain building templates.
                    if (subType.CanContainDevices())
                    {
                        yield return new RoomTemplateViewModel(subType, UiTypeEnum.NoSubType);
                    }
                    else
                    {
                        yield return new BuildingTemplateViewModel(subType);
                    }
                }
            }
        }

        public IEnumerable<IRoomType> RoomTypesTemplates
        {
            get
            {
                foreach (var roomTemplate in roomTemplates)
                {
                    // Every standard room shares the Room subtype and differs only in UiType.
                    yield return new RoomTemplateViewModel(TypedElementSubTypeEnum.Room, roomTemplate);
                }
            }
        }

        public IEnumerable<IRoomType> CommercialRoomTypesTemplates
        {
            get
            {
                foreach (var roomTemplate in commercialRoomTypes)
                {
                    // Commercial room types are also Room subtypes, kept in a list separate from
                    // the standard rooms.
                    yield return new RoomTemplateViewModel(TypedElementSubTypeEnum.Room, roomTemplate);
                }
            }
        }
    }
}
