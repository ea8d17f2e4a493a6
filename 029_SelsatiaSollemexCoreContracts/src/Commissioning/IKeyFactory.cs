/*
 * Builds keys from a file path or an id object, with separate variants for entity ids and
 * association ids.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface IKeyFactory
    {
        IKey Create(string filePath);
        IKey Create(IIdObject id);

        IKey CreateFromEntityId(IIdObject idObject);
        IKey CreateFromAssocId(IIdObject idObject);
    }
}
