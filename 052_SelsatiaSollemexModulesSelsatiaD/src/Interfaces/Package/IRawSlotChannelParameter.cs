/*
 * Raw channel parameter given as the strings Set, Id and Value.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawSlotChannelParameter
    {
        string Set { get; }
        string Id { get; }
        string Value { get; }
    }
}
