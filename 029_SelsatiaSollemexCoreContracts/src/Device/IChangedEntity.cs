/*
 * Pairs an entity key with the kind of modification applied to it.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public interface IChangedEntity
   {
      IKey Key { get; }

      ModificationType Modification { get; }
   }
}
