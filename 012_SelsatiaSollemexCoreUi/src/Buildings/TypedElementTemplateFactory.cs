/*
 * Builds new, filled-in location models. Create derives a fresh id under the parent's URI and gets
 * a model from the injected delegate. It then sets id, display name, a logical name kept distinct
 * from the given existing names, subtype, UI type, smart index text and icon id. CreateBuilding
 * does the same with the Building subtype and UI type under the building factory's entry point.
 * Models are returned to the caller; this class does not save them.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.User;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Types;
    using IBuildingFactory = Selsatia.Sollemex.Core.Contracts.Buildings.IBuildingFactory;

    public class TypedElementTemplateFactory : ITypedElementTemplateFactory
    {
        private readonly IBuildingFactory buildingFactory;
        private readonly IPropertyValidator nameValidator;
        private readonly IRoomToIconIdConverter iconIdConverter;
        /// <summary>
        /// Produces the model instance for a newly created id. It is assigned only in the
        /// constructor.
        /// </summary>
        private Func<IIdObject, ILocationModel> createLocationModel;

        public TypedElementTemplateFactory(
            IBuildingFactory buildingFactory,
            IPropertyValidator nameValidator,
            IRoomToIconIdConverter iconIdConverter,
            Func<IIdObject, ILocationModel> createLocationModel)
        {
            this.createLocationModel = createLocationModel;
            this.buildingFactory = buildingFactory;
            this.nameValidator = nameValidator;
            this.iconIdConverter = iconIdConverter;
        }

        public ILocationModel Create(TypedElementSubTypeEnum subType, UiTypeEnum roomSubType, string entityName, IIdObject parentId, int smartIndex, params string[] existingLogicalNames)
        {
            // The id is made before the model so the delegate can receive it. SetValuesOnTemplate
            // then also assigns it to location.Id.
            var entityId = CreateIdObjectFromParentUri(parentId);
            var location = this.createLocationModel(entityId);

            this.SetValuesOnTemplate(subType, roomSubType, entityName, location, entityId, smartIndex, existingLogicalNames);

            return location;
        }

        public ILocationModel CreateBuilding(string entityName, int smartIndex)
        {
            ILocationModel buildingEntryPoint = this.buildingFactory.GetEntryPoint();
            // No existing logical names are passed here, so the params array is empty and the
            // validator gets an empty set.
            return this.Create(TypedElementSubTypeEnum.Building, UiTypeEnum.Building, entityName, buildingEntryPoint.Id, smartIndex);
        }

        private static IdObject CreateIdObjectFromParentUri(IIdObject parentId)
        {
            // The new id is placed under the parent's URI with the Location qualified name.
            return IdObject.CreateNewId(parentId.UriString, QualifiedName.Location);
        }

        private void SetValuesOnTemplate(TypedElementSubTypeEnum subType, UiTypeEnum roomSubType, string entityName, ILocationModel location, IdObject entityId, int smartIndex, params string[] existingLogicalNames)
        {
            location.Id = entityId;
            location.EntityName = entityName;
            // The logical-name base falls back in order: the default mapping for the UI type name,
            // then the one for the subtype name, then the bare UI type member name. For
            // CreateBuilding, that means "Building" for the UI type, then for the subtype, then
            // "Building" itself. The existing names go in as a HashSet, so duplicates among them
            // collapse.
            location.LogicalName = this.nameValidator.CreateLogicalName(new HashSet<string>(existingLogicalNames), LogicalNameDefaultMapping.GetLogicalName(EntityType.TypedElement, roomSubType.ToString()) ?? LogicalNameDefaultMapping.GetLogicalName(EntityType.TypedElement, subType.ToString()) ?? Enum.GetName(typeof(UiTypeEnum), roomSubType));
            location.SubType = subType;
            location.UiType = roomSubType;
            // Uses invariant culture so the stored text does not depend on the current culture,
            // for example 5 gives "5".
            location.SmartIndex = smartIndex.ToString(CultureInfo.InvariantCulture);

            // Rooms take their icon from the UI-type table, so a Bedroom gives "18". Other
            // subtypes go through the subtype conversion with its name fallback, and the icon
            // stays null if neither table has an entry.
            if (location.SubType.Equals(TypedElementSubTypeEnum.Room))
            {
                location.IconId = this.iconIdConverter.ConvertToString(roomSubType);
            }
            else
            {
                location.IconId = this.iconIdConverter.ConvertToString(location.SubType);
            }
        }
    }
}
