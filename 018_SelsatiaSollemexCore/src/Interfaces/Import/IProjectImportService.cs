/*
 * Imports a project from a stream and returns an import result; the optional parameters adjust
 * naming, device update and target handling.
 */
using System.IO;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public interface IProjectImportService
    {
        IProjectImportResult Import(Stream projectStream, bool duplicating, string importInfo = "", string projectNameSuffix = null, bool updateDevice = true, bool importAsNew = false, bool getActiveProject = false, string deviceId = null);
    }
}
