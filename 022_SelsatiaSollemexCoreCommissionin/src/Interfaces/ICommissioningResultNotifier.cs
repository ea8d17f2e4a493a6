/*
 * Receives one IResult status to pass on and returns nothing.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ICommissioningResultNotifier
    {
        void Notify(IResult status);
    }
}
