namespace Selsatia.Sollemex.Core.Contracts.Releases
{
    using System;
    using System.Xml.Linq;

    /// <summary>
    /// Base of versioned release parsers. Call CanParse before parsing; Version tells which release
    /// format the parser handles.
    /// </summary>
    public interface IReleaseParser
    {
        /// <summary>
        /// Gets the version of the release format
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// Checks whether the document could be parsed
        /// </summary>
        /// <param name="document">release document</param>
        /// <returns>true if the document could be parsed</returns>
        bool CanParse(XDocument document);
    }
}
