/*
 * Builds view models for building templates, residential room templates and commercial room
 * templates, and keeps them for reuse. All three come from one building template XML, which the
 * template fetcher is asked for lazily. Each property is an iterator, so view models are created
 * and cached only as far as a caller enumerates, and later enumerations return the same instances.
 * Each view model gets its own DynamicTemplate wrapping the shared XElement.
 */
namespace Sollemex.LegacyModule.Building.ViewModel
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Service;
    using Selsatia.Sollemex.Models;
    using Selsatia.Sollemex.Universal.Types;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public class BuildingTileContainerConfiguration : IBuildingTileContainerConfiguration
    {
        private readonly ITemplateFetcher templateFetcher;
        /// <summary>
        /// Null until CachedBuildingTemplate first fetches it.
        /// </summary>
        private XElement cachedBuildingTemplate;

        /// <summary>
        /// Buildings are keyed as (subtype, Room) and rooms as (MultifamilyHouse, roomType). Room
        /// never appears among the room keys, so the two kinds of entry cannot collide even for
        /// MultifamilyHouse.
        /// </summary>
        private readonly IDictionary<System.Tuple<TypedElementSubTypeEnum, TypedElementRoomSubTypeEnum>, ILocationBase> cachedBuildingTemplates = new Dictionary<System.Tuple<TypedElementSubTypeEnum, TypedElementRoomSubTypeEnum>, ILocationBase>();

        /// <summary>
        /// Splits room subtypes into two groups. CommercialRoomTypesTemplates yields exactly these.
        /// RoomTypesTemplates yields every other value except Room.
        /// </summary>
        private readonly TypedElementRoomSubTypeEnum[] commercialRoomTypes = new[]
        {
            TypedElementRoomSubTypeEnum.Building, TypedElementRoomSubTypeEnum.Commerce, TypedElementRoomSubTypeEnum.Medical, TypedElementRoomSubTypeEnum.Restaurant, TypedElementRoomSubTypeEnum.Office, TypedElementRoomSubTypeEnum.Hotel, TypedElementRoomSubTypeEnum.Reception
        };

        public BuildingTileContainerConfiguration(ITemplateFetcher templateFetcher)
        {
            this.templateFetcher = templateFetcher;
        }

        public IEnumerable<ILocation> BuildingTemplates
        {
            get
            {
                // Every subtype except other, undefined and External1 becomes a building template,
                // in enum declaration order.
                foreach (var buildingSubType in typeof(TypedElementSubTypeEnum).GetEnumValues().OfType<TypedElementSubTypeEnum>().Except(new[] { TypedElementSubTypeEnum.other, TypedElementSubTypeEnum.undefined, TypedElementSubTypeEnum.External1 }))
                {
                    ILocationBase building;

                    if (!this.cachedBuildingTemplates.TryGetValue(new System.Tuple<TypedElementSubTypeEnum, TypedElementRoomSubTypeEnum>(buildingSubType, TypedElementRoomSubTypeEnum.Room), out building))
                    {
                        building = new BuildingTemplateViewModel(
                            buildingSubType,
                            new DynamicTemplate(this.CachedBuildingTemplate));
                        this.cachedBuildingTemplates.Add(new System.Tuple<TypedElementSubTypeEnum, TypedElementRoomSubTypeEnum>(buildingSubType, TypedElementRoomSubTypeEnum.Room), building);
                    }

                    // The cache holds ILocationBase, so `as` yields null if the stored view model
                    // does not implement ILocation.
                    yield return building as ILocation;
                }
            }
        }

        public IEnumerable<IRoomType> RoomTypesTemplates
        {
            get
            {
                // Example: with the seven commercial values and Room removed, only the remaining
                // room subtypes are yielded.
                foreach (var roomType in typeof(TypedElementRoomSubTypeEnum).GetEnumValues().OfType<TypedElementRoomSubTypeEnum>().Except(this.commercialRoomTypes.Concat(new[] { TypedElementRoomSubTypeEnum.Room })))
                {
                    ILocationBase roomTemplate;
                    // MultifamilyHouse only fills the building half of the key. The
                    // RoomTemplateViewModel itself is given just the room type.
                    if (!this.cachedBuildingTemplates.TryGetValue(new System.Tuple<TypedElementSubTypeEnum, TypedElementRoomSubTypeEnum>(TypedElementSubTypeEnum.MultifamilyHouse, roomType), out roomTemplate))
                    {
                        roomTemplate = new RoomTemplateViewModel(
                                new DynamicTemplate(this.CachedBuildingTemplate),
                                roomType);
                        this.cachedBuildingTemplates.Add(new System.Tuple<TypedElementSubTypeEnum, TypedElementRoomSubTypeEnum>(TypedElementSubTypeEnum.MultifamilyHouse, roomType), roomTemplate);
                    }

                    yield return roomTemplate as IRoomType;
                }
            }
        }

        public IEnumerable<IRoomType> CommercialRoomTypesTemplates
        {
            get
            {
                // Yields in the array's order, not enum order.
                foreach (var commercialRoomType in this.commercialRoomTypes)
                {
                    ILocationBase roomTemplate;
                    if (!
                        this.cachedBuildingTemplates.TryGetValue(
                            new System.Tuple<TypedElementSubTypeEnum, TypedElementRoomSubTypeEnum>(TypedElementSubTypeEnum.MultifamilyHouse, commercialRoomType),
                        out roomTemplate))
                    {
                        roomTemplate = new RoomTemplateViewModel(
                                new DynamicTemplate(this.CachedBuildingTemplate),
                                commercialRoomType);
                        this.cachedBuildingTemplates.Add(new System.Tuple<TypedElementSubTypeEnum, TypedElementRoomSubTypeEnum>(TypedElementSubTypeEnum.MultifamilyHouse, commercialRoomType), roomTemplate);
                    }

                    yield return roomTemplate as IRoomType;
                }
            }
        }

        private XElement CachedBuildingTemplate
        {
            get
            {
                // The template is fetched once. If GetTemplate returns null, the next read asks
                // again.
                if (cachedBuildingTemplate == null)
                {
                    cachedBuildingTemplate = this.templateFetcher.GetTemplate(EntityType.Building, TemplateRepresentation.Short);
                }

                return cachedBuildingTemplate;
            }
        }
    }
}
