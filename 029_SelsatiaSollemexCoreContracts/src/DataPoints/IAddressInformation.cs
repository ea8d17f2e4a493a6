namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    /// <summary>
    /// Address information (such as a group address) that data points can be created from.
    /// </summary>
    public interface IAddressInformation
    {
    }
}
