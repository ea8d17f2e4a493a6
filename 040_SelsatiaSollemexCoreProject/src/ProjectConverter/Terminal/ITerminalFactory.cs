namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal
{
    using System.IO;

    using Selsatia.Sollemex.Core.Contracts.ProjectConverter;

    /// <summary>
    /// Describes a factory methode for KNX terminal project converter.
    /// </summary>
    public interface ITerminalFactory
    {
        /// <summary>
        /// Converts a KNX terminal project configuration into an universal project.
        /// </summary>
        /// <param name="stream">The stream containing the KNX terminal project to convert.</param>
        /// <returns>The conversion result containing the converted project if valid.</returns>
        IConversionResult CreateModel(Stream stream);
    }
}
