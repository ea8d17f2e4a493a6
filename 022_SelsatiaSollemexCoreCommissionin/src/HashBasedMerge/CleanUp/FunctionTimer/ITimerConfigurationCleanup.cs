/*
 * Declares two cleanups of a function timer against its function. The one for channels returns a
 * boolean, and the one for datapoints returns nothing.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionTimer
{
    internal interface ITimerConfigurationCleanup
    {
        bool HandleChangedChannels(IXmlEntry function, IXmlEntry functionTimer);

        void HandleChangedDatapoints(IXmlEntry function, IXmlEntry functionTimer);
    }
}
