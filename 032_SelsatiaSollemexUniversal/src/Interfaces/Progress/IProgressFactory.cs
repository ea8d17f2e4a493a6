/*
 * Builds one IProgress from a sequence of progress steps.
 */
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Universal.Interfaces.Progress
{
    public interface IProgressFactory
    {
        IProgress Aggregate(IEnumerable<ProgressStep> progressSteps);
    }
}
