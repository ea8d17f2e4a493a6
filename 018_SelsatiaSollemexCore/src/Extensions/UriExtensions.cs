/*
 * Reads navigation data out of a URI: id objects built from pairs of query parameters, and the
 * view name taken from the path.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Microsoft.Practices.Prism;

namespace Selsatia.Sollemex.Core.Extensions
{
    public static class UriExtensions
    {
        public static IIdObject GetIdObject(this Uri uri)
        {
            var queries = UriParsingHelper.ParseQuery(uri);
            var serviceObjectUri = queries["ServiceObjectUri"];
            var serviceObjectId = queries["ServiceObjectId"];

            // The service object URI is interpreted as relative and paired with the id string.
            return new IdObject(new Uri(serviceObjectUri, UriKind.Relative), serviceObjectId);
        }

        public static string GetViewName(this Uri uri)
        {
            var path = UriParsingHelper.GetAbsolutePath(uri);
            // Drops the first character of the absolute path, so "/DeviceView" gives "DeviceView";
            // the path must be at least one character long.
            return path.Substring(1, path.Length - 1);
        }

        public static IIdObject GetItemToSelect(this Uri uri)
        {
            var queries = UriParsingHelper.ParseQuery(uri);
            var uriItemToSelect = queries["UriItemToSelect"];
            var idItemToSelect = queries["IdItemToSelect"];

            // Returns null when either query value is missing or empty, so callers must handle the
            // case where nothing is to be selected.
            if (string.IsNullOrEmpty(idItemToSelect) || string.IsNullOrEmpty(uriItemToSelect))
                return null;
            return new IdObject(new Uri(uriItemToSelect, UriKind.Relative), idItemToSelect);
        }
    }
}
