/*
 * Empty event arguments that serve as the shutdown event's payload.
 */
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class ShutdownEventArgs : SelsatiaEventArgs
    {
        public ShutdownEventArgs()
        {
        }
    }
}
