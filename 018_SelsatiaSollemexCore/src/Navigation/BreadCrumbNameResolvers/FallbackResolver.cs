/*
 * Names any URI: CanResolve accepts every input, and the breadcrumb text is the URI's full string,
 * query included.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using System;

namespace Selsatia.Sollemex.Core.Navigation.BreadCrumbNameResolvers
{
    public class FallbackResolver : IBreadCrumbNameResolver
    {
        public bool CanResolve(Uri uri)
        {
            return true;
        }

        public IBreadCrumbName GetName(Uri uri)
        {
            return new StaticBreadCrumbName(uri.ToString());
        }
    }
}
