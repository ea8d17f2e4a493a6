/*
 * An asynchronous operation on a project model that yields a string; updateDevice defaults to
 * false.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Project.Operations
{
    public interface IProjectDuplicateService
    {
        Task<string> Execute(IProjectModel projectModel, bool updateDevice = false);
    }
}
