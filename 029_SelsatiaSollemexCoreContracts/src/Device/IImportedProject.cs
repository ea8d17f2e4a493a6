/*
 * Extends a project status with the project's zip stream and a name suffix.
 */
using System.IO;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IImportedProject : IGetProjectStatus
    {
        Stream ProjectZipStream { get; }
        string NameSuffix { get; }
    }
}
