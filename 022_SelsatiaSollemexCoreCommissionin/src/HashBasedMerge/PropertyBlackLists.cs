/*
 * Supplies the property names to leave out when entities are hashed. These come from per-category
 * system data, provided by an injected service, and from the union of all registered hash property
 * blacklists. The nested interfaces describe that system data source.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.EntityHashing.Blacklists;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal class PropertyBlackLists : IPropertyBlackListService
    {
        private readonly ISystemDataService internalSystemData;
        private readonly IEnumerable<IHashPropertyBlacklist> blacklists;

        public PropertyBlackLists(ISystemDataService internalSystemData,
            IEnumerable<IHashPropertyBlacklist> blacklists)
        {
            this.internalSystemData = internalSystemData;
            this.blacklists = blacklists;
        }

        /// <summary>
        /// A category with no system data yields an empty array rather than null.
        /// </summary>
        public IEnumerable<string> GetSystemData(EntityType category) => internalSystemData.GetSystemData(category)?.Properties ?? new string[0];

        /// <summary>
        /// Properties are concatenated across blacklists, so a name listed in several appears more
        /// than once. The sequence is built anew on each enumeration.
        /// </summary>
        public IEnumerable<string> GetPropertiesToIgnore() => blacklists.SelectMany(blacklist => blacklist.Properties);

        #region Nested types

        internal interface ISystemData
        {
            EntityType Category { get; }
            IEnumerable<string> Properties { get; }
        }

        internal interface ISystemDataService
        {
            ISystemData GetSystemData(EntityType category);
            IEnumerable<string> GetSystemData(XElement xml);
        }

        #endregion
    }
}
