/*
 * Supplies the template sets a building tile container offers: building element templates, plus
 * separate general and commercial room type templates.
 */
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
    public interface IBuildingTileContainerConfiguration
    {
        IEnumerable<ITypedElementBase> BuildingTemplates { get; }

        IEnumerable<IRoomType> RoomTypesTemplates { get; }
        IEnumerable<IRoomType> CommercialRoomTypesTemplates { get; }
    }
}
