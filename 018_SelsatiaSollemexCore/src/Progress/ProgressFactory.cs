/*
 * Builds aggregated progress objects through an injected creator: Aggregate passes the steps
 * unchanged to that creator and returns the resulting aggregator as a plain IProgress.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Core.Progress
{
    public class ProgressFactory : IProgressFactory
    {
        private readonly Func<IEnumerable<ProgressStep>, IProgressAggregator> progressAggregatorCreator;

        public ProgressFactory(Func<IEnumerable<ProgressStep>, IProgressAggregator> progressAggregatorCreator)
        {
            this.progressAggregatorCreator = progressAggregatorCreator;
        }

        public IProgress Aggregate(IEnumerable<ProgressStep> progressSteps)
        {
            return this.progressAggregatorCreator(progressSteps);
        }
    }
}
