/*
 * Picks a breadcrumb name for a URI from the injected resolvers, using a new FallbackResolver as
 * the last resort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Interfaces.Navigation;
using Selsatia.Sollemex.Core.Navigation.BreadCrumbNameResolvers;

namespace Selsatia.Sollemex.Core.Navigation;

public class BreadCrumbNameManager : IBreadCrumbNameManager
{
    private readonly IEnumerable<IBreadCrumbNameResolver> nameResolvers;

    public BreadCrumbNameManager(IEnumerable<IBreadCrumbNameResolver> nameResolvers)
    {
        this.nameResolvers = nameResolvers;
    }

    public IBreadCrumbName GetName(Uri uri)
    {
        // Injected FallbackResolver instances are skipped, so the first other resolver accepting
        // the URI wins, in enumeration order.
        var resolver = nameResolvers.FirstOrDefault(b=>b.GetType() != typeof(FallbackResolver) && b.CanResolve(uri));

        // A null name from the chosen resolver also goes to the fallback.
        return (resolver ?? new FallbackResolver()).GetName(uri) ?? new FallbackResolver().GetName(uri);
    }
}
