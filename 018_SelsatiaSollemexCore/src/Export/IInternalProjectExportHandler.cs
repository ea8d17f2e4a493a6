using Selsatia.Sollemex.Core.Contracts.Projects.Export;

namespace Selsatia.Sollemex.Core.Export
{
    /// <summary>
    /// The export handler behind the public export service: exports a project loaded from the
    /// repository, without setting up the project's connection itself.
    /// </summary>
    internal interface IInternalProjectExportHandler : IProjectExportService
    {
    }
}
