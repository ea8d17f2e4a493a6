/*
 * Declares a parameterless run of the channel referee step that returns nothing.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergeActionReferee
{
    internal interface IChannelMergeActionRefereeService
    {
        void Execute();
    }
}
