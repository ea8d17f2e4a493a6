/*
 * Raw slot: its channels, plus id, name, parameter key, group, group name and sort id, all as
 * strings.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawSlot
    {
        IEnumerable<IRawSlotChannel> SlotChannels { get; }

        string Id { get; }
        string Name { get; }
        string ParameterKey { get; }
        string Group { get; }
        string GroupName { get; }
        string SortId { get; }
    }
}
