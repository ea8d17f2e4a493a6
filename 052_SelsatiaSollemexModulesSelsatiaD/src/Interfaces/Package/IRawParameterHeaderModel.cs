/*
 * Raw header entry among the parameters, with an optional Separator flag.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterHeaderModel : IRawParameterModelBase
    {
        bool? Separator { get; }
    }
}
