namespace Selsatia.Sollemex.Core.Project.Serializer
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Describes a service which exports bus scan report entries into file.
    /// </summary>
    public interface IBusScanReportSerializer
    {
        /// <summary>
        /// Serializes an enumeration of <see cref="IBusScanReportEntry"/> and stores it in a spreadsheet file.
        /// </summary>
        /// <param name="filePath">The path to write the report.</param>
        /// <param name="failedEntries">The failed entries.</param>
        /// <returns>The task of the serialization.</returns>
        Task Serialize(string filePath, IEnumerable<IBusScanReportEntry> failedEntries);
    }
}
