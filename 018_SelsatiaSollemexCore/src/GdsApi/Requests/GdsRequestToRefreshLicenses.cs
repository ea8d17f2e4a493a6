using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents the request to fetch updated licenses from the license server explicitly,
    /// so that the local license database are getting updated.
    ///
    /// This will be attempted by the GDS Core cyclically on its own, but this 
    /// command can be used to get an updated view right away.
    /// </summary>
    public class GdsRequestToRefreshLicenses : GdsRequestBase, IGdsRequestToRefreshLicenses
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToRefreshLicenses"/> class.
        /// </summary>
        public GdsRequestToRefreshLicenses(string requestId = null) : base(requestId)
        {
        }
    }
}
