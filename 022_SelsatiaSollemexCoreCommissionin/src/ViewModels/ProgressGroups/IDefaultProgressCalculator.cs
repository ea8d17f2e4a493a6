/*
 * Computes progress from group sub-states and component states, returning a calculator so results
 * can be read in one chained expression.
 */
namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal interface IDefaultProgressCalculator : IProgressCalculator
    {
        IDefaultProgressCalculator CalculateProgress(string[] groupSubStates, string[] componentStates);
    }
}
