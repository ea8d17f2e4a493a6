/*
 * Creates progress-weighting coefficients bound to the injected per-device progress provider
 * factory. DeviceId is state that lives on this factory and is set by its callers.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class ProgressWeightingCoefficientFactory : IProgressWeightingCoefficientFactory
    {
        private readonly ICommissioningProgressProviderFactory commissioningProgressProvider;

        public ProgressWeightingCoefficientFactory(ICommissioningProgressProviderFactory commissioningProgressProvider)
        {
            this.commissioningProgressProvider = commissioningProgressProvider;
        }

        public string DeviceId { get; set; }

        public IProgressWeightingCoefficient Create(double coefficient, IStep step)
        {
            // Each call copies the DeviceId current at that moment, so changing DeviceId later
            // does not affect coefficients already created.
            return new DeviceCommissioningProgressWeightingFactory.ProgressWeightingCoefficient(commissioningProgressProvider)
            {
                Coefficient = coefficient,
                Step = step,
                DeviceId = DeviceId
            };
        }
    }
}
