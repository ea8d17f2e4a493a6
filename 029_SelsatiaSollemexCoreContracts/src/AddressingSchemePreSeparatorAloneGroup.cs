/*
 * Provides one lazily built list of the Location, Zone, Trade, Favorite and Profile pre-separator
 * groups, exposed read-only as an enumerable.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts
{
    public static class AddressingSchemePreSeparatorAloneGroup
    {
        /// <summary>
        /// The list is created on the first read of AloneGroups, and that same instance is returned
        /// on every later read.
        /// </summary>
        private static readonly System.Lazy<List<AddressingSchemePreSeparatorGroup>> LazyAloneGroups =
            new System.Lazy<List<AddressingSchemePreSeparatorGroup>>(() => new List<AddressingSchemePreSeparatorGroup>
            {
                AddressingSchemePreSeparatorGroup.Location,
                AddressingSchemePreSeparatorGroup.Zone,
                AddressingSchemePreSeparatorGroup.Trade,
                AddressingSchemePreSeparatorGroup.Favorite,
                AddressingSchemePreSeparatorGroup.Profile,
            });


        public static IEnumerable<AddressingSchemePreSeparatorGroup> AloneGroups => LazyAloneGroups.Value;
    }
}
