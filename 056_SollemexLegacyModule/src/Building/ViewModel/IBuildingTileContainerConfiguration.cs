namespace Sollemex.LegacyModule.Building.ViewModel
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// The i building tile container configuration.
    /// </summary>
    public interface IBuildingTileContainerConfiguration
    {
        #region Public Properties

        /// <summary>
        ///   Gets the building templates.
        /// </summary>
        IEnumerable<ILocation> BuildingTemplates { get; }

        /// <summary>
        ///   Gets the room types templates.
        /// </summary>
        IEnumerable<IRoomType> RoomTypesTemplates { get; }

        /// <summary>
        ///   Gets the commercial room types templates.
        /// </summary>
        IEnumerable<IRoomType> CommercialRoomTypesTemplates { get; }

        #endregion
    }
}
