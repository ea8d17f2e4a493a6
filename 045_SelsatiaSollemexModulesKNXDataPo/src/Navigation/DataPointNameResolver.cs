/*
 * Supplies the breadcrumb name for navigation targets whose URI text begins with the data point
 * container view name; any other URI is left to other resolvers.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Navigation
{
    public class DataPointNameResolver : IBreadCrumbNameResolver
    {
        public bool CanResolve(Uri uri)
        {
            return uri.ToString().StartsWith(ViewNames.DataPointContainerView);
        }

        public IBreadCrumbName GetName(Uri uri)
        {
            // The URI is ignored, so every matching URI, including ones with extra path or query
            // text, gets the same localized name.
            return new StaticBreadCrumbName(Resources.Resources.DataPointContainerView);
        }
    }
}
