/*
 * Declares lookup of an XML path table by entity type, given either as an enum or as a string.
 */
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    public interface IGdsSystemDataPathService
    {
        IXmlPathTable Get(EntityType entityType);

        IXmlPathTable Get(string entityType);
    }
}
