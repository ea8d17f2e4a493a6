using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.Modules.Commissioning.Properties;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Modules.Commissioning
{
    /// <summary>
    /// Provides breadcrumb name for module's only view.
    /// </summary>
    public class CommissioningNavigationNameResolver : IBreadCrumbNameResolver
    {
        /// <summary>
        /// Gets a value that indicates the resolver can get a name for a URI.
        /// </summary>
        /// <param name="uri">The URI to return a name for.</param>
        /// <returns>True if the resolver can return a name for the URI, false otherwise.</returns>
        public bool CanResolve(Uri uri)
        {
            // Matches on a substring of the whole URI text, so any URI that contains the view
            // name, including one in a query string or a longer view name, is treated as this
            // screen.
            return uri.ToString().Contains("CommissioningContainerView");
        }

        /// <summary>
        /// Gets the bread crumb name for the specified URI.
        /// </summary>
        /// <param name="uri">The URI to get the name for.</param>
        /// <returns>The name for the URI.</returns>
        public IBreadCrumbName GetName(Uri uri)
        {
            // The name is always the same static resource text whatever the URI, since the module
            // has only this one view.
            return new StaticBreadCrumbName(Properties.Resources.CommissioningName);
        }
    }
}
