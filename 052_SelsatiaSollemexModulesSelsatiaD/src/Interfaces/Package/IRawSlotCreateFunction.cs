/*
 * Supported slot function that also names an OverChannelId.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawSlotCreateFunction : IRawSlotSupportedFunction
    {
        string OverChannelId { get; }
    }
}
