/*
 * Raw merged slot with the same string fields as IRawSlot, plus ParameterValueDefault and a list
 * of contained slot references, each given only by its id.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawMergedSlot
    {
        string Id { get; }
        string Name { get; }
        string ParameterKey { get; }
        string ParameterValueDefault { get; }
        string Group { get; }
        string GroupName { get; }
        string SortId { get; }

        IEnumerable<IRawContainedSlot> ContainedSlots { get; }
        IEnumerable<IRawSlotChannel> SlotChannels { get; }
    }
}
