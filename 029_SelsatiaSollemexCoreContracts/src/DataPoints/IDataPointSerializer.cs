/*
 * Serializes a data point info, returning the result as an IXmlInterpreter.
 */
namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public interface IDataPointSerializer
    {
        IXmlInterpreter Serialize(IDataPointInfo knxDataPointInfo);
    }
}
