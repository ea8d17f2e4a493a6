using System.Collections.Generic;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Handler.Request.Parser;

namespace Selsatia.Service.Configuration.Handler.Export {
    /// <summary>
    /// The export parameters.
    /// </summary>
    public class EntityExportParameter : RequestParameterBase {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityExportParameter"/> class.
        /// </summary>
        /// <param name="url">The base <see cref="RestUri"/></param>
        /// <param name="baseUrls">The api/entity requests</param>
        public EntityExportParameter(RestUri url, IEnumerable<System.Tuple<RestUri, bool>> baseUrls) : base(url) =>
            BaseUrls = baseUrls;

        /// <summary>
        /// Gets the entity requests.
        /// </summary>
        public IEnumerable<System.Tuple<RestUri, bool>> BaseUrls { get; private set; }
    }
}
