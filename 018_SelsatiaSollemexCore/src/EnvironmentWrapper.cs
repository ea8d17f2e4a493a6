namespace Selsatia.Sollemex.Core
{
    using System;
    using Contracts;

    /// <summary>
    /// Wrapper for system environment information classses (for testability)
    /// </summary>
    public class EnvironmentWrapper : IEnvironmentWrapper
    {
        /// <summary>
        /// Lets tests replace the machine name.
        /// </summary>
        public string GetMachineName()
        {
            return Environment.MachineName;
        }
    }
}
