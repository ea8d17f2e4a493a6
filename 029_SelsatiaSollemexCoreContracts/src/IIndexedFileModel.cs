/*
 * A file model that is also a service object and carries a settable index string.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public interface IIndexedFileModel : IFileModel, IServiceObject
    {
        string Index { get; set; }
    }
}
