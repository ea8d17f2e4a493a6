/*
 * Room template view model that keeps its room subtype as a string in ModelTemplate.Roomtype and
 * converts it to and from TypedElementRoomSubTypeEnum with the enum's TypeDescriptor converter.
 * The constructor stores the subtype and then names the entity from a resource keyed by the enum
 * member name.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Text;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Types;
using Resources = Sollemex.LegacyModule.Contracts.Properties.Resources;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    [Serializable]
    public class RoomTemplateViewModel : BuildingTemplateViewModel, IRoomType
    {
        #region Constructors

        public RoomTemplateViewModel(IDynamicTemplate modelTemplate, TypedElementRoomSubTypeEnum roomSubTypeEnum = TypedElementRoomSubTypeEnum.EG_Flur) : base(TypedElementSubTypeEnum.Building, modelTemplate)
        {
            this.ModelTemplate.Roomtype = TypeDescriptor.GetConverter(typeof (TypedElementRoomSubTypeEnum)).ConvertTo(roomSubTypeEnum, typeof (string));
            // This must follow the Roomtype assignment, since GetName reads RoomType, which parses
            // that string back; EG_Flur, for example, is stored as "EG_Flur" and used as the
            // resource key.
            this.ModelTemplate.EntityName = this.GetName();
        }

        protected RoomTemplateViewModel(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion //Constructors
       
        #region Public Methods

        public TypedElementRoomSubTypeEnum RoomType
        {
            get
            {
                 return (TypedElementRoomSubTypeEnum)TypeDescriptor.GetConverter(typeof(TypedElementRoomSubTypeEnum)).ConvertFrom(this.ModelTemplate.Roomtype);   
            }
            set
            {
                var converter = TypeDescriptor.GetConverter(typeof(TypedElementRoomSubTypeEnum));
                this.ModelTemplate.Roomtype = converter.ConvertToString(value);
            }
        }

        private string GetName()
        {
            // ResourceManager.GetString returns null when no resource has that key, which leaves
            // EntityName null.
            return Resources.ResourceManager.GetString(Enum.GetName(typeof(TypedElementRoomSubTypeEnum), this.RoomType));
        }

        #endregion
    }
}
