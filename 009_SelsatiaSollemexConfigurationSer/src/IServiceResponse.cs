/*
 * Response from the service: its XML payload and a validity flag.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public interface IServiceResponse
    {
        XElement DataResponse { get; }

        bool IsValid { get; }
    }
}
