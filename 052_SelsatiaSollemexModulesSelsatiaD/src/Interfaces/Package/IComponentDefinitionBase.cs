/*
 * Identity every component definition shares: type URN, name and default icon number.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IComponentDefinitionBase
    {
        string TypeUrn { get; }

        string Name { get; }

        int DefaultIcon { get; }
    }
}
