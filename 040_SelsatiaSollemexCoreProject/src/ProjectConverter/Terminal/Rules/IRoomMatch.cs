namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Describes a class containing information about matches for a terminal room type.
    /// </summary>
    public interface IRoomMatch
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the icon identifier.
        /// </summary>
        int IconId { get; }

        /// <summary>
        /// Gets the room type.
        /// </summary>
        TypedElementTypeEnum Type { get; }

        /// <summary>
        /// Gets the room sub type.
        /// </summary>
        TypedElementSubTypeEnum SubType { get; }

        /// <summary>
        /// Gets the room UI type.
        /// </summary>
        UiTypeEnum UiType { get; }
    }
}
