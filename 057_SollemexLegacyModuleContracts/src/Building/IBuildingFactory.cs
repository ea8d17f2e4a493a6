/*
 * Declares factory methods that build a location collection from a dynamic model and a subtype,
 * return the root collection, or create a typed element from a model.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LegacyModule.Contracts.Building
{
    public interface IBuildingFactory
    {
        ILocationCollection CreateLocationCollection(IDynamicModel projectModel, TypedElementSubTypeEnum subType);

        ILocationCollection GetRootLocationCollection();

        ITypedElement Create(IDynamicModel instance);
    }
}
