namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;

    public interface IDataPointSerializer
    {
        /// <summary>
        /// Builds an XML interpreter from the given data point info.
        /// </summary>
        IXmlInterpreter Serialize(IDataPointInfo knxDataPointInfo);
    }
}
