namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Parser
{
    using System.Xml.Linq;

    using Models;

    /// <summary>
    /// Describes a parser methode to read the content of a KNX terminal project configuration file.
    /// </summary>
    public interface IConfigurationParser
    {
        /// <summary>
        /// Parses a specified <see cref="XElement"/> into an universal <see cref="IConfiguration"/>.
        /// </summary>
        /// <param name="configuration">The KNX terminal project configuration information.</param>
        /// <returns>The created <see cref="IConfiguration"/>.</returns>
        IConfiguration Parse(XElement configuration);
    }
}
