namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Models
{
    /// <summary>
    /// Describes the terminal section of a KNX terminal configuration file header.
    /// </summary>
    public interface IHeaderTerminal
    {
        /// <summary>
        /// Gets the terminal version.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets the instance number.
        /// </summary>
        string Instance { get; }
    }
}
