/*
 * Converts GDS requests in both directions: Serialize turns a request into an XDocument and Parse
 * rebuilds one from an XElement. Each direction has a matching Can check.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using System.Xml.Linq;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers
{
    public interface IGdsRequestSerializer
    {
        bool CanSerialize(IGdsRequest request);

        XDocument Serialize(IGdsRequest request);

        bool CanParse(XElement request);

        IGdsRequest Parse(XElement request);
    }
}
