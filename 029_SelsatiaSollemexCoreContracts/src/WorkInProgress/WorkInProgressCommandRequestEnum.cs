/*
 * Names the two close requests: closing the obvobex or closing the project.
 */
namespace Selsatia.Sollemex.Core.Contracts.WorkInProgress
{
    public enum WorkInProgressCommandRequestEnum
    {
        CloseObvobex,
        CloseProject
    }
}
