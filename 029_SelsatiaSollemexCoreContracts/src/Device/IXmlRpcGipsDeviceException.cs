/*
 * Holds an XML-RPC fault code and fault string.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IXmlRpcGipsDeviceException
    {
        int Faultcode { get; set; }
        string Faultstring { get; set; }
    }
}
