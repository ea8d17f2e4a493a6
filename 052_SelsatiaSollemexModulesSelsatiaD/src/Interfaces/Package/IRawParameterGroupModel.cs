/*
 * Raw parameter group with an optional Expanded flag.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterGroupModel : IRawParameterModelBase
    {
        bool? Expanded { get; }
    }
}
