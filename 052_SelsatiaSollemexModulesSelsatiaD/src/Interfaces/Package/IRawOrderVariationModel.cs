/*
 * One raw order variation: an optional index, a number and a description.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawOrderVariationModel
    {
        int? Index { get; }

        string Number { get; }

        string Description { get; }
    }
}
