using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// Check the status of an project which was imported from a Device
    /// </summary>
    public interface IGetProjectStatus
    {
        /// <summary>
        /// Gets the Status of an ProjectImport
        /// </summary>
        ImportedProjectStatus ImportStatus { get; }
    }
}
