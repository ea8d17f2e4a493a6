namespace Selsatia.Sollemex.Core.Extensions
{
    using System;
    using Selsatia.Sollemex.Core.Contracts.Exceptions;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;

    /// <summary>
    /// IManualResetEvent Extensions class
    /// </summary>
    public static class ManualResetEventExtensions
    {
        /// <summary>
        /// Wait until the instance is signalized
        /// </summary>
        /// <param name="instance">The manual reset event instance</param>
        /// <param name="timeout">The time in milliseconds to wait</param>
        public static void Wait(this IManualResetEvent instance, TimeSpan timeout)
        {
            // A timeout throws ConnectionTimeoutException rather than returning false.
            if (!instance.WaitOne(timeout))
            {
                throw new ConnectionTimeoutException(timeout);
            }
        }
    }
}
