/*
 * For each function timer the provider deems relevant, finds its associated function. If that
 * function existed at the last commissioning, it first lets the timer configuration cleanup check
 * for a changed channel. Only when no last-commissioning channel matched does it go on to check
 * changed datapoints.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionTimer
{
    using System;
    using System.Linq;
    using Selsatia.Sollemex.Core.Commissioning;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Import;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    internal class FunctionTimerCleanupService : IFunctionTimerCleanupService
    {
        private readonly IEntityRetriever retriever;
        private readonly IEntityLifetimeService lifeTimeService;
        private readonly IMergedFunctionTimerProvider mergedFunctionTimerProvider;
        private readonly ITimerConfigurationCleanup timerConfigurationCleanup;

        public FunctionTimerCleanupService(
            IRuntimeScope scope,
            Func<IEntries, IEntityRetriever> createLastCommissioningRetriever,
            IMergedFunctionTimerProvider mergedFunctionTimerProvider,
            ITimerConfigurationCleanup timerConfigurationCleanup)
        {
            this.mergedFunctionTimerProvider = mergedFunctionTimerProvider;
            this.timerConfigurationCleanup = timerConfigurationCleanup;
            retriever = scope?.Resolve<IEntityRetriever>();
            lifeTimeService = scope?.Resolve<IEntityLifetimeService>();
        }

        public void Execute()
        {
            foreach (IXmlEntry ft in this.mergedFunctionTimerProvider.GetRelevantFunctionTimers())
            {
                // Only the first associated function entry is used, even if the timer is
                // associated with several.
                var function = retriever.GetAssociatedEntries(ft, EntityType.Function).FirstOrDefault();

                // HandleChangedChannels returns true whenever it found a matching
                // last-commissioning channel, whether or not it cleared the timer. The datapoint
                // check therefore runs only when it returns false.
                if (this.lifeTimeService.ExistedLastCommissioning(function.Key) &&
                    !this.timerConfigurationCleanup.HandleChangedChannels(function, ft))
                {
                    this.timerConfigurationCleanup.HandleChangedDatapoints(function, ft);
                }
            }
        }
    }
}
