/*
 * Contract for obtaining a ComponentDefinitionMapper through a single factory method.
 */
namespace Selsatia.Sollemex.Core.Components
{
    public interface IComponentDefinitionMapperFactory
    {
        ComponentDefinitionMapper GetMapper();
    }
}
