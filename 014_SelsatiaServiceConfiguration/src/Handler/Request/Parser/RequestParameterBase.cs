/*
 * Holds the request's RestUri as a base for parsed request parameters, which subclasses such as
 * the export parameter extend.
 */
using System;
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Handler.Request.Parser {
    public class RequestParameterBase : IRequestParameter {
        public RequestParameterBase(RestUri url) {
            // Rejecting null here keeps Url non-null, because only this constructor assigns the
            // private setter.
            if (url == null) {
                throw new ArgumentNullException(nameof(url));
            }

            Url = url;
        }

        public RestUri Url { get; private set; }
    }
}
