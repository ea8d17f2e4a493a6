/*
 * Names the creation and modification timestamp properties for a hash property blacklist, building
 * a new array on each read.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.EntityHashing.Blacklists
{
    internal class TimeBasedProperties : IHashPropertyBlacklist
    {
        public IEnumerable<string> Properties => new []
        {
            "Created",
            "LastModified",
            "LastChanged",
        };        
    }
}
