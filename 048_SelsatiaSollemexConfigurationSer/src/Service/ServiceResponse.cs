/*
 * Immutable result of a connector call: the XML element from the response body, or null, and
 * whether the call succeeded.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    public class ServiceResponse : IServiceResponse
    {
        public ServiceResponse(XElement response, bool isValid)
        {
            this.DataResponse = response;
            this.IsValid = isValid;
        }

        public XElement DataResponse { get; }

        public bool IsValid { get; }
    }
}
