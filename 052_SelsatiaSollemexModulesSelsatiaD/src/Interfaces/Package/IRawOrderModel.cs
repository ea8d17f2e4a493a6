/*
 * Raw order data: number, description and variations, plus an int indexer that returns a
 * variation.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawOrderModel
    {
        string Number { get; }

        string Description { get; }

        IEnumerable<IRawOrderVariationModel> Variations { get; }

        IRawOrderVariationModel this[int index] { get; }
    }
}
