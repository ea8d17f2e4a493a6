/*
 * A configuring progress group counting finished against total components, holding per-component
 * sub-states, with calls to initialize, update with a value and counts, and mark finished.
 */
namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal interface IConfiguringProgressGroup : IProgressGroup
    {
        int FinishedComponents { get; set; }
        int ComponentCount { get; set; }
        string[] ComponentSubStates { get; set; }
        void Update(double value, int finishedComponents, int componentCount);
        void InitProgress();
        void SetFinished();
    }
}
