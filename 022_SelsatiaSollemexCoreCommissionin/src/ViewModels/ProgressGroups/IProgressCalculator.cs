/*
 * Reports a computed progress value and the number of finished components.
 */
namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal interface IProgressCalculator
    {
        double GetProgress();
        int GetFinishedComponents();
    }
}
