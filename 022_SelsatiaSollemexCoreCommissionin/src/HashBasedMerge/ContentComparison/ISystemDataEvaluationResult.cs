/*
 * Holds whether the merge can run silently and whether user data conflicts.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison
{
    internal interface ISystemDataEvaluationResult
    {
        bool CanMergeSilent { get; }

        bool UserDataConflict { get; }
    }
}
