/*
 * Marks an object that carries settable product information.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IProduct
    {
        ProductInfo ProductInformation { get; set; }
    }
}
