/*
 * Result of a room lookup, keyed by room type id. It carries an id, an icon id, and the
 * typed-element and UI types.
 */
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    class RoomMatch : IRoomMatch
    {
        public int Id { get; internal set; }

        public int IconId { get; internal set; }

        public TypedElementTypeEnum Type { get; internal set; }
        public TypedElementSubTypeEnum SubType { get; internal set; }
        public UiTypeEnum UiType { get; internal set; }
    }
}
