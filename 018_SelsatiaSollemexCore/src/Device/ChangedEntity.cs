/*
 * Pairs an entity key with the kind of modification made to it; ToString renders the two as
 * "Modification: Key".
 */
namespace Selsatia.Sollemex.Core.Device
{
    using Contracts.Commissioning;
    using Contracts.Device;

    internal class ChangedEntity : IChangedEntity
    {
        public IKey Key { get; set; }

        public ModificationType Modification { get; set; }

        public override string ToString() =>
            $"{this.Modification}: {this.Key}";
    }
}
