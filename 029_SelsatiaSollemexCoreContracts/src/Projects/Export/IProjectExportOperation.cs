/*
 * Single-method operation that exports the given project model and returns nothing.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects.Export
{
    public interface IProjectExportOperation
    {
        void Execute(IProjectModel project);
    }
}
