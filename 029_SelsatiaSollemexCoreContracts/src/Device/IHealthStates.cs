using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Key is systemId, value is a bool to declare if the status is ok.
    /// </summary>
    public interface IHealthStates : IDictionary<string, bool>, IEquatable<IHealthStates>
    {
        /// <summary>
        /// Gives an overall verdict from the per-system entries of this dictionary.
        /// </summary>
        bool IsDeviceHealthy();
    }
}
