/*
 * Supplies breadcrumb names for building navigation URIs. It returns a fixed localized label for
 * the structure overview and defers to the base entity resolver otherwise.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Navigation;
using Sollemex.LegacyModule.Properties;
using Microsoft.Practices.Prism;

namespace Sollemex.LegacyModule.Building
{
    public class BuildingNameResolver : EntityNameResolverBase, IBreadCrumbNameResolver
    {
        public BuildingNameResolver(Lazy<IRepositoryFactory> repository) : base(repository)
        {
        }

        public override bool CanResolve(Uri uri)
        {
            // Matching is a case-sensitive substring test on the whole URI string.
            return uri.ToString().Contains("BuildingZoomView") || uri.ToString().Contains("BuildingTileContainer");
        }

        public new IBreadCrumbName GetName(Uri uri)
        {
            UriQuery queryParams = UriParsingHelper.ParseQuery(uri);
            string objectUri = queryParams["ServiceObjectUri"];

            // A missing ServiceObjectUri, or one ending with "typedelements" or
            // "BuildingTileContainer", marks the top-level structure view rather than a specific
            // entity, so a static name is used.
            if (string.IsNullOrEmpty(objectUri) || objectUri.EndsWith("typedelements") || objectUri.EndsWith("BuildingTileContainer"))
            {
                return new StaticBreadCrumbName(Resources.BuildingStructureTile);
            }

            return base.GetName(uri);
        }
    }
}
