/*
 * Reads parts of a navigation URI. Each method parses the URI afresh with Prism's
 * UriParsingHelper, and no state is shared between calls. Named query parameters give the service
 * object or item to select, wrapped in an IdObject, or the element to focus. The absolute path
 * gives the view name.
 */
namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System;

    using Prism.Common;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>Offers extension methods for reading navigation URIs.</summary>
    public static class NavigationUriExtensions
    {
        public static IIdObject GetIdObject(this Uri uri)
        {
            var query = UriParsingHelper.ParseQuery(uri);
            // A missing value or one that is not a string yields null instead of an IdObject.
            return query[NavigationRequestCreatorConstants.ServiceObjectUri] is string objectUri
                       ? new IdObject(objectUri)
                       : null;
        }

        public static string GetViewName(this Uri uri)
        {
            var absolutePath = UriParsingHelper.GetAbsolutePath(uri);
            // Drops the leading character of the path, so "/ProjectMasterData" becomes
            // "ProjectMasterData"; a null path yields null.
            return absolutePath?.Substring(1, absolutePath.Length - 1);
        }

        public static IIdObject GetItemToSelect(this Uri uri)
        {
            var query = UriParsingHelper.ParseQuery(uri);
            return query[NavigationRequestCreatorConstants.UriOfItemToSelect] is string objectUri
                       ? new IdObject(objectUri)
                       : null;
        }

        public static string GetItemToFocus(this Uri uri)
        {
            var query = UriParsingHelper.ParseQuery(uri);
            return query[NavigationRequestCreatorConstants.UiElementToFocus] as string;
        }
    }
}
