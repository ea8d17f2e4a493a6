/*
 * Rebuilds a URI string with chosen query parameters removed. GetQueryPart parses the text after
 * the first '?' with Prism's NavigationParameters, and yields "key=value" for each listed key that
 * has a string value. GetUriWithoutQuery then removes each of those exact pairs in turn. When none
 * of the listed keys is found, the public methods return null rather than the unchanged URI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Extensions;
using Prism.Regions;
using ID = System.Int32;

namespace Selsatia.Sollemex.Universal.Helper
{
   public static class UriQuery
   {
      public static Uri CreateFromUri(Uri uri, UriKind kind = UriKind.Relative, params string[] keys)
         => CreateUriFrom(uri.OriginalString, kind, keys);

      public static string CreateFromUri(Uri uri, params string[] keys)
         => CreateFrom(uri.OriginalString, keys);

      public static Uri CreateUriFrom(string originalString, UriKind kind = UriKind.Relative, params string[] keys)
      {
         var rebuildUri = CreateFrom(originalString, keys);
         // An empty result gives null instead of a Uri.
         if (!string.IsNullOrEmpty(rebuildUri)) return new Uri(rebuildUri, kind);
         return null;
      }

      public static string CreateFrom(string originalString, params string[] keys)
      {
         var selectedIdQuery = GetQueryPart(originalString, keys).ToArray();
         if (selectedIdQuery.Any()) return GetUriWithoutQuery(originalString, selectedIdQuery);
         return null;
      }

      private static IEnumerable<string> GetQueryPart(string originalString, IEnumerable<string> keys)
      {
         if (!string.IsNullOrEmpty(originalString) && keys.Any())
         {
            // Only the part between the first and second '?' is parsed, so anything after a second
            // '?' is ignored.
            string[] splitQuery = originalString.Split('?');
            if (splitQuery.Length > 1)
            {
               NavigationParameters parameters = new NavigationParameters(splitQuery[1]);
               foreach (var key in keys)
               {
                  var id = parameters[key] as string;
                  // Keys missing from the query, or holding a value that is not a string, yield
                  // nothing.
                  if (id != null) yield return key + "=" + id;
               }
            }
         }
      }

      private static string GetUriWithoutQuery(string originalString, IEnumerable<string> selectedIdQuery)
      {
         string selectedId = originalString;
         foreach (var element in selectedIdQuery)
         {
            // Each removal works on the result of the one before it.
            selectedId = GetUriWithoutQuery(selectedId, element);
         }

         return selectedId;
      }

      /// <summary>
      /// Removes every query parameter that equals "key=value", then trims '&amp;' only at both ends of the whole
      /// string. With "a?x=1&amp;y=2" and key y, the result is "a?x=1".
      /// </summary>
      private static string GetUriWithoutQuery(string originalString, string replaceMe)
      {
         int queryStart = originalString.IndexOf('?');
         if (queryStart < 0) return originalString;
         var remaining = originalString.Substring(queryStart + 1).Split('&').Where(part => part != replaceMe);
         return (originalString.Substring(0, queryStart + 1) + string.Join("&", remaining)).Trim('&');
      }
   }
}
