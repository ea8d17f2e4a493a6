/*
 * Contract for a service reply, giving its XML data and a validity flag.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IServiceResponse
    {
        XElement DataResponse { get; }
        bool IsValid { get; }
    }
}
