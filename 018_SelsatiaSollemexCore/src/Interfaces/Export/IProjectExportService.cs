/*
 * Exports a project in three ways: from a parameter object, to an IStream, or to a named file
 * without passwords.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Export;

namespace Selsatia.Sollemex.Core.Interfaces.Export
{
    public interface IProjectExportService
    {
        Task Export(ProjectExportParameter param);

        Task<IStream> ExportStreamAsync(IProjectModel project);

        Task ExportWithoutPasswordsAsync(IProjectModel project, string fileNameTarget);
    }
}
