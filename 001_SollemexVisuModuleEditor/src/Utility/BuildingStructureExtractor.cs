/*
 * Splits a room's URI into the IdObjects of each "typedelements/$<id>" segment along it, each
 * paired with the URI prefix that ends at that id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;

namespace Sollemex.VisuModule.Editor.Utility
{
    public class BuildingStructureExtractor
    {
        public IEnumerable<IIdObject> Extract(IIdObject roomId)
        {
            var roomUri = roomId.Uri.ToString();

            // The id is the text after the literal dollar sign up to the next slash. Example:
            // "x/typedelements/$b1/typedelements/$r2" yields b1 with "x/typedelements/$b1" and r2
            // with the whole string.
            var allTypedElementIds = Regex.Matches(roomUri, @"typedelements/\$(?<id>[^/]+)")
                .Cast<Match>()
                .Select(match => match.Groups["id"].Value)
                .Select(id => new IdObject(MakeUri(roomUri, id), id));

            return allTypedElementIds.ToList();
        }

        private Uri MakeUri(string uri, string id)
        {
            // IndexOf finds the first occurrence of the id text anywhere in the string, and the
            // relative URI ends right after it.
            var idIndex = uri.IndexOf(id, StringComparison.InvariantCulture);
            return new Uri(uri.Substring(0, idIndex + id.Length), UriKind.Relative);
        }
    }
}
