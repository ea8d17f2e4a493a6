/*
 * Contract returning, as a string, the URI part for a model and a qualified name.
 */
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces
{
    public interface IRestDataModel
    {
        string GetUriPart(IServiceObject model, QualifiedName qualifiedName);
    }
}
