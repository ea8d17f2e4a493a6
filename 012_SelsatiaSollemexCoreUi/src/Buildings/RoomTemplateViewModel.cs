namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using Selsatia.Sollemex.Universal.Types;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Room Template definition
    /// </summary>
    [Serializable]
    public class RoomTemplateViewModel : BuildingTemplateViewModel, IRoomType
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RoomTemplateViewModel"/> class.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        protected RoomTemplateViewModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RoomTemplateViewModel"/> class.
        /// </summary>
        /// <param name="subType">
        /// The sub type.
        /// </param>
        /// <param name="uiSubTypeEnum">
        /// The ui element type.
        /// </param>
        public RoomTemplateViewModel(TypedElementSubTypeEnum subType, UiTypeEnum uiSubTypeEnum = UiTypeEnum.Room)
            : base(subType)
        {
            // Room is the default, so only a non-room type overrides the template's UI type and
            // entity name; a plain room keeps what the base constructor set.
            if (uiSubTypeEnum.Equals(UiTypeEnum.Room) == false)
            {
                ((ITypedElementBase)this.ModelTemplate).UiType = uiSubTypeEnum;
                // The display name is looked up from resources under the enum member's name, so
                // each non-room UiTypeEnum value needs a matching resource key.
                this.ModelTemplate.EntityName = this.GetName(uiSubTypeEnum);
            }
        }

        #endregion

        #region Methods

        private string GetName(UiTypeEnum roomType)
        {
            // ResourceManager.GetString returns null when no entry has that key, which would leave
            // the template's EntityName null.
            return Resources.Resources.ResourceManager.GetString(Enum.GetName(typeof(UiTypeEnum), roomType));
        }

        #endregion
    }
}
