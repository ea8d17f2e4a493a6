/*
 * Estimates how long the configuration of the remaining components will take. Components whose
 * state is Waiting or SCHEDULED are picked out, each one's time is taken from the injected
 * component estimator, and the times are added up. The public entry point opens a repository for
 * the duration of the calculation and wraps the total, together with the done and total counts, in
 * a ConfigurationEstimation.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.ViewModels;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    internal class RemainingConfigurationtimeEstimator : IRemainingConfigurationtimeEstimator
    {
        private readonly IComponentConfigurationTimeEstimator configurationTimeEstimator;
        private readonly IRepositoryFactory repositoryFactory;
        private static readonly log4net.ILog ConfigurationEstimatorLog =
            EnUsLogManager.GetLogger(typeof(RemainingConfigurationtimeEstimator));

        public RemainingConfigurationtimeEstimator(IComponentConfigurationTimeEstimator configurationTimeEstimator,
                                                   IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
            this.configurationTimeEstimator = configurationTimeEstimator;
        }


        /// <summary>
        /// The done and total counts are passed through untouched; only the time span is computed
        /// here. The filtered sequence is lazy, so component states are read inside the using block
        /// while the repository is still open.
        /// </summary>
        public ConfigurationEstimation Estimate(string devicePackageId,
                                int amountOfDoneConfigurations,
                                int totalAmountOfConfiguringComponents,
                                params IConfigurableCommissioningComponent[] configurableCommissioningComponents)
        {
            var remainingComponents = GetRemainingComponents(configurableCommissioningComponents);

            using (var repository = repositoryFactory.CreateRepository())
            {
                var estimatetSpan = Estimate(devicePackageId, remainingComponents, repository);

                return new ConfigurationEstimation(
                   amountOfDoneConfigurations,
                   totalAmountOfConfiguringComponents,
                   estimatetSpan);
            }
        }

        /// <summary>
        /// Sums the ticks because TimeSpan has no LINQ Sum: components estimated at 2 minutes and
        /// 30 seconds total 1,800,000,000 ticks, that is 2.5 minutes. An empty sequence gives
        /// TimeSpan.Zero, and the long Sum throws OverflowException if the total goes past
        /// long.MaxValue.
        /// </summary>
        public TimeSpan Estimate(string devicePackageId, IEnumerable<IConfigurableCommissioningComponent> components, IRepository repository)
        {
            var aggregateTicks = components
                   .Sum(c => RetrieveConfigurationTimeFromService(devicePackageId, c, repository).Ticks);

            var totalComponentConfigurationTime = TimeSpan.FromTicks(aggregateTicks);

            ConfigurationEstimatorLog.Debug($"Estimated total component configuration time {totalComponentConfigurationTime}");

            return totalComponentConfigurationTime;
        }

        /// <summary>
        /// Yields components lazily in input order, and each enumeration reads their states again.
        /// </summary>
        public IEnumerable<IConfigurableCommissioningComponent> GetRemainingComponents(IConfigurableCommissioningComponent[] configurableCommissioningComponents)
        {
            foreach (var component in configurableCommissioningComponents)
            {
                // A null component or null state matches no case and is skipped, as are all states
                // other than Waiting and SCHEDULED.
                switch (component?.GetConfigurationState()?.StateEnum)
                {
                    case ComponentResultStates.Waiting:
                    case ComponentResultStates.SCHEDULED:
                        yield return component;
                        break;
                }
            }
        }

        /// <summary>
        /// Asks the estimator for one component's time from its Details, using the repository
        /// opened by the caller.
        /// </summary>
        private TimeSpan RetrieveConfigurationTimeFromService(string devicePackageId, IConfigurableCommissioningComponent configurableCommissioningComponent, IRepository repository)
        {
            return configurationTimeEstimator.Estimate(devicePackageId, configurableCommissioningComponent.Details, repository);
        }
        private TimeSpan RetrieveConfigurationTimeFromService(string devicePackageId, IConfigurableCommissioningComponent configurableCommissioningComponent)
        {
            IRepository noRepository = null;
            return configurationTimeEstimator.Estimate(devicePackageId, configurableCommissioningComponent.Details, noRepository);
        }
    }
}
