/*
 * Raw boolean parameter whose default value is kept as a string.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterBoolModel : IRawParameterModelBase
    {
        string DefaultValue { get; }
    }
}
