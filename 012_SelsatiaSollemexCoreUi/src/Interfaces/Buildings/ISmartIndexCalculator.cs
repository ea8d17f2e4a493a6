/*
 * Computes a string index for a service object placed between two positionable neighbours.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
    public interface ISmartIndexCalculator
    {
        string Execute(IServiceObject serviceObject, IPositionable predecessor, IPositionable sucessor);
    }
}
