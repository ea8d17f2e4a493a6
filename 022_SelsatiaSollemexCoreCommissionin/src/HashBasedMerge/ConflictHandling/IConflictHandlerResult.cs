/*
 * Holds the user's decision: either overwrite the device or cancel commissioning.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ConflictHandling
{
    internal interface IConflictHandlerResult
    {
        bool OverwriteDevice { get; }

        bool CancelCommissioning { get; }
    }
}
