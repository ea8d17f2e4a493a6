/*
 * Names the Author property for a hash property blacklist; a new array is built on each read.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.EntityHashing.Blacklists
{
    internal class OtherPropertiesToIgnore : IHashPropertyBlacklist
    {
        public IEnumerable<string> Properties => new[]
        {
            "Author"
        };
    }
}
