namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes a room switch range.
    /// </summary>
    public interface IRoomSwitch : IProjectSwitchRange
    {
        /// <summary>
        /// Gets the manufacturer identifier.
        /// </summary>
        int? ManufacturerId { get; }
    }
}
