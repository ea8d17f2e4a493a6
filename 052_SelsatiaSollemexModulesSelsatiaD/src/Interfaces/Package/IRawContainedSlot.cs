/*
 * Raw reference to a contained slot, given only by its id.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawContainedSlot
    {
        string Id { get; }
    }
}
