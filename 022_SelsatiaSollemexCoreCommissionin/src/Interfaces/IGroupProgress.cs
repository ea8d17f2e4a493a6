/*
 * Adds a step to a commissioning progress group, returning its weighting coefficient, and
 * recomputes the progress of the group.
 */
using Selsatia.Sollemex.Core.Commissioning.Services;
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface IGroupProgress
    {
        IProgressWeightingCoefficient AddStepToProgressGroup(CommissioningProgressGroupEnum groupName);
        void UpdateProgressGroup();
    }
}
