/*
 * Progress built from several ProgressStep entries, exposed through Steps, while it still offers a
 * single value and running state.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Helper;


namespace Selsatia.Sollemex.Universal.Interfaces.Progress
{
    public interface IProgressAggregator : IProgress
    {
        IEnumerable<ProgressStep> Steps { get; }
    }
}
