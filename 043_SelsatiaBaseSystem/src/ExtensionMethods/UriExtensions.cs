using System;

namespace Selsatia.BaseSystem.ExtensionMethods
{
    /// <summary>
    /// The extensions methods to the <see cref="Uri"/> type.
    /// </summary>
    public static class UriExtensions
    {
        /// <summary>
        /// Returns a new instance of <see cref="Uri"/> that does not have the query string.
        /// </summary>
        /// <param name="uri">This instance of <see cref="Uri"/>.</param>
        /// <returns>The new uri instance.</returns>
        /// <exception cref="InvalidOperationException">The uri is not absolute.</exception>
        public static Uri TrimQuery(this Uri uri)
        {
            // Uri.Query throws on a relative uri, so relative input is rejected here first.
            if (!uri.IsAbsoluteUri)
            {
                throw new InvalidOperationException();
            }

            return !string.IsNullOrEmpty(uri.Query)
                       ? new Uri(uri.GetLeftPart(UriPartial.Path) + uri.Fragment, UriKind.RelativeOrAbsolute)
                       : uri;
        }
    }
}
