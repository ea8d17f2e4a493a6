/*
 * Pairs a step with its weight in overall progress, and also takes part in group progress and weak
 * events. SetDescription returns a coefficient, so calls can be chained.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface IProgressWeightingCoefficient : IWeakEventListenerHost, IGroupProgress
    {
        IStep Step { get; set; }
        double Coefficient { get; set; }
        IProgressWeightingCoefficient SetDescription(string value);
    }
}
