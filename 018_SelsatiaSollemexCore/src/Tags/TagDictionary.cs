/*
 * Caches a display string per key. The string is produced on the key's first lookup by
 * EnumToFriendlyNameConverter under the current UI culture.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Interactivity.Converter;
using System.Collections.Generic;
using System.Globalization;

namespace Selsatia.Sollemex.Core.Tags
{
    public class TagDictionary<TKey> : ITagDictionary<TKey>
    {
        private readonly IDictionary<TKey, string> typeDictionary = new Dictionary<TKey, string>();
        
        public string this[TKey key]
        {
            get
            {
                if (!typeDictionary.ContainsKey(key))
                {
                    typeDictionary.Add(key, new EnumToFriendlyNameConverter().Convert(key, typeof(string), null, CultureInfo.CurrentUICulture)?.ToString());
                }

                // A null conversion result is cached as null and returned as an empty string.
                // Entries are never refreshed, for example after the UI culture changes.
                return typeDictionary[key] ?? string.Empty;
            }
        }
    }
}
