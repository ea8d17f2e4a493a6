/*
 * Result of a project export: a success flag and the output file path.
 */
namespace Selsatia.Sollemex.Core.Project.Export
{
    internal interface IProjectExportOperationResult
    {
        string FilePath { get; }

        bool Success { get; }
    }
}
