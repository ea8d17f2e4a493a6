/*
 * Wraps another component configuration time estimator and scales its estimate by an error
 * quotient taken from application settings. The quotient is read on every call, so a changed
 * setting takes effect on the next estimate.
 */
using System;
using Selsatia.Sollemex.Core.Commissioning.Properties;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class ComponentConfigurationTimeEstimatorErrorQuotientDecorator : IComponentConfigurationTimeEstimator
    {
        private readonly IComponentConfigurationTimeEstimator componentConfigurationTimeEstimator;

        public ComponentConfigurationTimeEstimatorErrorQuotientDecorator(
            IComponentConfigurationTimeEstimator decoratedInstance) =>
            componentConfigurationTimeEstimator = decoratedInstance;

        public TimeSpan Estimate(string devicePackageId, IComponentModel componentModel, IRepository repository = null)
        {
            var baseline = componentConfigurationTimeEstimator.Estimate(devicePackageId, componentModel, repository).Ticks;
            var errorQuotient = Settings.Default.ComponentConfigurationErrorQuotient;
            // The tick count times the quotient is cast back to long, dropping any fractional
            // tick; for example 100,000,000 ticks (10 s) with a quotient of 1.5 give 150,000,000
            // ticks (15 s).
            return TimeSpan.FromTicks((long)(baseline * errorQuotient));
        }
    }
}
