/*
 * Names breadcrumbs for building zoom views: when the ServiceObjectUri query value is missing, or
 * ends in a typed-elements or tile-container segment, a fixed resource text is used; otherwise the
 * base class loads the entity and follows its name.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using System;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Navigation.BreadCrumbNameResolvers
{
    public class BuildingNameResolver : EntityNameResolverBase, IBreadCrumbNameResolver
    {
        public BuildingNameResolver(Lazy<IRepositoryFactory> repository) :
           base(repository)
        {
        }

        public override bool CanResolve(Uri uri)
        {
            // Prefix match on the URI's full text, so any query string after the view name still
            // matches.
            return uri.ToString().StartsWith(ViewNames.BuildingZoomView);
        }

        public IBreadCrumbName GetName(Uri uri)
        {
            var parseQuery = Prism.Common.UriParsingHelper.ParseQuery(uri);
            var serviceObjectId = parseQuery["ServiceObjectUri"] as string;

            if (string.IsNullOrEmpty(serviceObjectId) ||
                serviceObjectId.EndsWith("typedelements") ||
                serviceObjectId.EndsWith("BuildingTileContainer"))
            {
                return new StaticBreadCrumbName(Resources.Resources.BuildingStructureTile);
            }

            return base.GetName(uri);
        }
    }
}
