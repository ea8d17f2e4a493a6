/*
 * Starts a process from a file path or from a ProcessStartInfo.
 */
using System.Diagnostics;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IProcess
    {
        void Start(string file);
        void Start(ProcessStartInfo file);
    }
}
