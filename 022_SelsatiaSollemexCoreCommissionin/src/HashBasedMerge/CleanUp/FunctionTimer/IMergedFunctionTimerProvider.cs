/*
 * Declares a source of xml entries for the function timers that are relevant after a merge.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionTimer
{
    internal interface IMergedFunctionTimerProvider
    {
        IEnumerable<IXmlEntry> GetRelevantFunctionTimers();
    }
}
