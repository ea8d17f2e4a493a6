/*
 * Declares the patching step. It takes the content comparison result, the device and the
 * nothing-to-compare flag, and returns the patched project along with a conflict check.
 */
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Patching
{
    internal interface IProjectPatchingStep
    {
        IProjectPatchingStepResult Execute(
            IContentComparisonResult secondStageComparisonResult,
            IPhysicalDeviceModel device,
            bool nothingToCompare);
    }
}
