/*
 * A commissioning progress group that adds steps, each with an optional description defaulting to
 * empty, and updates them.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal interface ICommissioningProgressGroup : IProgressGroup
    {
        void Add(IStep step, string description = "");
        void Update(IStep step);
    }
}
