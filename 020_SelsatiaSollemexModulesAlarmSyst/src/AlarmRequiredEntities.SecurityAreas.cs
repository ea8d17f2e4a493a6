using Selsatia.Sollemex.Core.Contracts.Buildings;
namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
    using Selsatia.Sollemex.Universal.Types;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    /// <summary>
    /// The four security areas of the alarm system, created in the project's zone collection.
    /// </summary>
    public partial class AlarmRequiredEntities
    {
        private static readonly UiTypeEnum[] DefaultSecurityAreaUiTypes =
        {
            UiTypeEnum.MainSecurityArea, UiTypeEnum.SecurityArea2, UiTypeEnum.SecurityArea3, UiTypeEnum.SecurityArea4
        };

        /// <summary>
        /// Creates the security areas the zone collection lacks (all of them when alwaysCreate is set) and returns only
        /// those created; the main area takes in every location of the building collection. An existing area is looked up
        /// as the other required entities are (IModelCreator.GetExisting) and only without alwaysCreate: a new project
        /// reads no collection here.
        /// </summary>
        private IList<IZoneModel> AddDefaultSecurityAreas(IRepository repository, IIdObject projectId, IDictionary<object, IEntityModel> createdEntities, bool alwaysCreate)
        {
            var created = new List<IZoneModel>();
            var zoneCollection = this.GetZoneCollectionModel(createdEntities);
            if (zoneCollection == null)
            {
                return created;
            }

            for (var index = 0; index < DefaultSecurityAreaUiTypes.Length; index++)
            {
                var uiType = DefaultSecurityAreaUiTypes[index];
                if (!alwaysCreate && this.modelCreator.GetExisting<ISecurityAreaModel>(repository, zoneCollection.Id, QualifiedName.Node, area => area.UiType.Equals(uiType)) != null)
                {
                    continue;
                }

                var areaNumber = index + 1;
                var securityArea = this.modelCreator.GetOrCreate<ISecurityAreaModel>(
                    repository,
                    zoneCollection.Id,
                    QualifiedName.Node,
                    true,
                    null,
                    area =>
                        {
                            area.EntityName = index == 0 ? Selsatia.Sollemex.Resources.Resources.MainSecurityArea : string.Format(Properties.Resources.SecurityAreaDefaultName, areaNumber);
                            area.LogicalName = "SecurityArea" + areaNumber;
                            area.Type = TypedElementTypeEnum.Zone;
                            area.SubType = TypedElementSubTypeEnum.SecurityArea;
                            area.UiType = uiType;
                            area.ArmingOrder = index == 0 ? MainSecurityArmingOrder : DependentSecurityArmingOrder;
                        });
                created.Add(securityArea);

                if (index == 0 && createdEntities.TryGetValue(TypedElementTypeEnum.Location, out var buildingCollection) && buildingCollection is ILocationModel location)
                {
                    AssociateChildrenWithSecurityArea(repository, location, securityArea);
                }
            }

            return created;
        }
    }
}
