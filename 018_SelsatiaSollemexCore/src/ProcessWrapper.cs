namespace Selsatia.Sollemex.Core
{
    using System.Diagnostics;
    using Contracts;

    /// <summary>
    /// Wrapper for a process start (for testability)
    /// </summary>
    public class ProcessWrapper : IProcess, Contracts.IProcess
    {
        /// <summary>
        /// Wraps Process.Start so tests can replace it. The Process instance that is started is not
        /// returned.
        /// </summary>
        public void Start(string file)
        {
            Start(new ProcessStartInfo(file));
        }

        public void Start(ProcessStartInfo file)
        {
            Process.Start(file);
        }
    }
}
