/*
 * Maps application types to their friendly display names and caches each one in a static
 * dictionary shared by all instances.
 */
using System.Globalization;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Interactivity.Converter;

namespace Selsatia.Sollemex.Core.Tags
{
    public class TagDictionary : Contracts.ITagDictionary
    {
        private static readonly EnumToFriendlyNameConverter EnumConverter = new EnumToFriendlyNameConverter();

        private static readonly System.Collections.Generic.IDictionary<ApplicationType, string> TypeDictionary =
            new System.Collections.Generic.Dictionary<ApplicationType, string>();

        public string this[ApplicationType key]
        {
            get
            {
                if (!TypeDictionary.ContainsKey(key))
                {
                    // The name is converted with the current UI culture on first lookup only;
                    // later reads return the cached text even after the culture changes.
                    TypeDictionary.Add(key, EnumConverter.Convert(key, typeof(string), null, CultureInfo.CurrentUICulture).ToString());
                }
                return TypeDictionary[key] ?? string.Empty;
            }
        }
    }
}
