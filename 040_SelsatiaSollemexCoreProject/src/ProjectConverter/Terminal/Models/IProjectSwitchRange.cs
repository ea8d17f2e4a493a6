namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes a project switch range.
    /// </summary>
    public interface IProjectSwitchRange
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Gets the color identifier.
        /// </summary>
        int? ColorId { get; }

        /// <summary>
        /// Gets the color identifier of the frame.
        /// </summary>
        int? FrameColorId { get; }
    }
}
