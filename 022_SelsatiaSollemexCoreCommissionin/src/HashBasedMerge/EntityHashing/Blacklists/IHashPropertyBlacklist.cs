/*
 * Exposes the property names listed on this blacklist for entity hashing.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.EntityHashing.Blacklists
{
    internal interface IHashPropertyBlacklist
    {
        IEnumerable<string> Properties { get; }
    }
}
