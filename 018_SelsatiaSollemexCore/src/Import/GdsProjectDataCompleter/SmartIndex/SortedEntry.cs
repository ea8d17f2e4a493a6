/*
 * Plain holder pairing an entry's key and name with its SmartIndex accessor; Id reads through to
 * the key, and ToString gives the name and index for debug logging.
 */
namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    using Contracts;
    using Contracts.Import;
    using Contracts.Commissioning;
    using Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
    using Universal.Interfaces;

    class SortedEntry : ISortedEntry
    {
        public ISmartIndex SmartIndex { get; set; }
        public string Id => Key.Id;
        public string Name { get; set; }
        public IKey Key { get; set; }

        public override string ToString()
        {
            return $"{Name} : {SmartIndex}";
        }
    }
}
