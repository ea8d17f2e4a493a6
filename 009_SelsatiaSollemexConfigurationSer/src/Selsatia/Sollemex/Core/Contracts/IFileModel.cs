/*
 * Declares a service object whose content is held as a raw byte array.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    public interface IFileModel : IServiceObject
    {
        byte[] Data { get; set; }
    }
}
