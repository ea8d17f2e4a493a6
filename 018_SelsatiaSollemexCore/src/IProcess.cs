/*
 * Contract for starting an external process from a ProcessStartInfo or a file name.
 */
using System.Diagnostics;

namespace Selsatia.Sollemex.Core
{
    public interface IProcess
    {
        void Start(ProcessStartInfo info);

        void Start(string filename);
    }
}
