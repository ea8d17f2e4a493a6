using System;
using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Disposable, so the owner must dispose it once it is no longer used.
    /// </summary>
    public interface IDataPointService : IDisposable
    {
        /// <summary>
        /// Lists where data points are in use, as navigation targets.
        /// </summary>
        IEnumerable<INavigationInformation> GetUsedDataPoints();

        /// <summary>
        ///     Removes all references of missing data points.
        /// </summary>
        /// <param name="changeLogDeleteKey">
        ///     Text for the changelog. If null or empty it doesn't write to ChangeLog.
        /// </param>
        void Delete(string changeLogDeleteKey);
    }
}
