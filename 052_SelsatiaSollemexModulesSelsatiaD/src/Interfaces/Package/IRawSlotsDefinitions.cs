/*
 * Raw slot definitions: the parameter set and slots names, plain slots and merged slots.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawSlotsDefinitions
    {
        string ParameterSetName { get; }
        string SlotsName { get; }

        IEnumerable<IRawSlot> Slots { get; }

        IEnumerable<IRawMergedSlot> MergedSlots { get; }
    }
}
