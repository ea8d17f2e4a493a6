/*
 * A room template can narrow the base location template to a specific room UI type, replacing its
 * UI type, display name and logical name. Deserialization adds no state of its own and relies
 * entirely on the base constructor.
 */
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Converter;
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using System.Runtime.Serialization;
using Selsatia.Sollemex.Core.Contracts.User;

namespace Selsatia.Sollemex.Core.Buildings
{
    [Serializable]
    public class RoomTemplateViewModel : BuildingTemplateViewModel, IRoomType
       
    {
        public RoomTemplateViewModel(TypedElementSubTypeEnum subType,
             string iconId,
             UiTypeEnum uiSubTypeEnum = UiTypeEnum.NoSubType) : base(subType, iconId)
            
        {
            // NoSubType means "no specific room kind", so passing it keeps the UI type,
            // name and logical name set by the base constructor.
            if (!uiSubTypeEnum.Equals(UiTypeEnum.NoSubType))
            {
                // This replaces the UI type the base constructor derived from the subtype.
                ModelTemplate.UiType = uiSubTypeEnum;
                // Unlike the base GetName, the resource key here is the resolved logical name
                // rather than the enum name, so a mapped room type is looked up under its mapped
                // name.
                ModelTemplate.EntityName = GetName(uiSubTypeEnum);
                ModelTemplate.LogicalName = GetLogicalName(uiSubTypeEnum);
            }
        }

        /// <summary>
        /// There are no extra fields here, so the base constructor restores everything.
        /// </summary>
        protected RoomTemplateViewModel(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        private string GetName(UiTypeEnum roomType)
        {
            return Selsatia.Sollemex.Resources.Resources.ResourceManager.GetString(GetLogicalName(roomType));
        }

        private string GetLogicalName(UiTypeEnum roomType)
        {
            // When the mapping returns null, the room type's enum name serves both as the logical
            // name and as the resource key used by GetName.
            return LogicalNameDefaultMapping.GetLogicalName(EntityType.SecurityGroup, roomType.ToString())
                ?? Enum.GetName(typeof(UiTypeEnum), roomType);
        }
    }
}
