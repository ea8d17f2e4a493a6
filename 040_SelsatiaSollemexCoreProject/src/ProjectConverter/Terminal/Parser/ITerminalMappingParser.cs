namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Parser
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    using Rules;

    /// <summary>
    /// Describes a service for providing information about mapping between KNX Terminal and universal project model.
    /// </summary>
    public interface ITerminalMappingParser
    {
        /// <summary>
        /// Parses a KNX terminal document.
        /// </summary>
        /// <param name="document">The document to parse.</param>
        /// <returns>The parsed mapping.</returns>
        IDictionary<int, ITerminalMapping> Parse(XDocument document);
    }
}
