/*
 * Indexer that returns the components JSON serializer for a device package id.
 */
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface IConfiguringComponentsJsonSerializerProvider
    {
        IConfiguringComponentsJsonSerializer this[string devicePackageId] { get; }
    }
}
