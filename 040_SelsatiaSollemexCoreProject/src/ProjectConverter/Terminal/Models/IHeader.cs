namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the header of a KNX terminal configuration file.
    /// </summary>
    public interface IHeader
    {
        /// <summary>
        /// Gets the header information about written file.
        /// </summary>
        IHeaderFile File { get; }

        /// <summary>
        /// Gets the header information about KNX terminal.
        /// </summary>
        IHeaderTerminal Terminal { get; }
    }
}
