/*
 * Two boolean checks: whether the obvobex may close, and whether the project may close.
 */
namespace Selsatia.Sollemex.Core.Contracts.WorkInProgress
{
    public interface IWorkInProgressService
    {
        bool CheckCanCloseObvobex();
        bool CheckCanCloseProject();
    }
}
