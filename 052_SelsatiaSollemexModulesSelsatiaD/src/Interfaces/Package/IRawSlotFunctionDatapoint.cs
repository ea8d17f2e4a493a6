/*
 * Pairs a source data point name with a target name.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawSlotFunctionDatapoint
    {
        string SourceName { get; }
        string TargetName { get; }
    }
}
