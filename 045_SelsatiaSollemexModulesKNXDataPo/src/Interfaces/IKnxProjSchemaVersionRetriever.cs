using System;
using System.IO;
using System.Linq;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    /// Reads the schema version from the Zero.xml stream of a project file; the path is passed as
    /// well.
    /// </summary>
    public interface IKnxProjSchemaVersionRetriever
    {
        /// <summary>
        /// Gets the schema version from a ETS 5 XML file or stream.
        /// </summary>
        /// <param name="zeroXml">Zero.xml to search in</param>
        /// <param name="filePath">Path of the project file</param>
        /// <returns>Version of the schema</returns>
        string Get(Stream zeroXml, string filePath);
    }
}
