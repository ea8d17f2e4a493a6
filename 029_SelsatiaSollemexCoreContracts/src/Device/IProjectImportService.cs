/*
 * Imports a project from a stream asynchronously and returns an import result.
 */
using System.IO;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IProjectImportService
    {
        /// <summary>
        /// Only the stream and the duplicating flag are required. The defaults are an empty
        /// importInfo, a null suffix, device id and new project id, updateDevice true, and
        /// importAsNew and getActiveProject false.
        /// </summary>
        Task<IProjectImportResult> Import(Stream projectStream,
                                          bool duplicating,
                                          string importInfo = "",
                                          string projectNameSuffix = null,
                                          bool updateDevice = true,
                                          bool importAsNew = false,
                                          bool getActiveProject = false,
                                          string deviceId = null,
                                          string newProjectId = null);
    }
}
