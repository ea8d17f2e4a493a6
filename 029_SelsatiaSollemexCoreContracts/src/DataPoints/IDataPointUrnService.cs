/*
 * Derives the urn string for a given data point model.
 */
namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    public interface IDataPointUrnService
    {
        string GetUrn(IDataPointModel dataPointModel);
    }
}
