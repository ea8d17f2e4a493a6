namespace Selsatia.Sollemex.Core.Project.Serializer
{
    /// <summary>
    /// Describes an element of a bus scan report.
    /// </summary>
    public interface IBusScanReportEntry
    {
        /// <summary>
        /// Gets the bus address.
        /// </summary>
        string BusAddress { get; }

        /// <summary>
        /// Gets the line.
        /// </summary>
        string Line { get; }

        /// <summary>
        /// Gets the remark.
        /// </summary>
        string Remark { get; }

        /// <summary>
        /// Gets the type name.
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        string Version { get; }
    }
}
