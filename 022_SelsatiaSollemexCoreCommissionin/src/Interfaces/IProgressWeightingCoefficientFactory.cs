/*
 * Creates a coefficient from a weight and a step, and holds a settable DeviceId alongside Create.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IProgressWeightingCoefficientFactory
    {
        string DeviceId { get; set; }
        IProgressWeightingCoefficient Create(double coefficient, IStep step);
    }
}
