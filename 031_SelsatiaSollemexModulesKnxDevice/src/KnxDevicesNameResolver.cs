/*
 * Supplies breadcrumb names for KNX container navigation. It accepts URIs whose text begins with
 * "KnxContainer" and builds a static name from their breadcrumbname parameter.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.Modules.KnxDevices
{
    public class KnxDevicesNameResolver : IBreadCrumbNameResolver
    {
        private readonly Func<string, IBreadCrumbName> createStaticBreadCrumbName;

        public KnxDevicesNameResolver(Func<string, IBreadCrumbName> createStaticBreadCrumbName)
        {
            this.createStaticBreadCrumbName = createStaticBreadCrumbName;
        }

        public bool CanResolve(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri), "CanResolve uri failed because the argument is null");
            }

            // The prefix match is case-sensitive and culture-based, so a URI written
            // "knxContainer..." is not accepted.
            return uri.ToString().StartsWith("KnxContainer");
        }

        public IBreadCrumbName GetName(Uri uri)
        {
            return createStaticBreadCrumbName.Invoke(RestUri.FromUri(uri).GetParameterValue("breadcrumbname"));
        }
    }
}
