/*
 * Supplies breadcrumb names for building zoom views. The top-level structure view gets a fixed
 * localized name. Any other building view is named by the inherited entity lookup, which is built
 * on the repository factory handed to the base class.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.Resources;
using Microsoft.Practices.Prism;
using StaticBreadCrumbName = Selsatia.Sollemex.Core.Contracts.StaticBreadCrumbName;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Navigation.BreadCrumbNameResolvers;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public class BuildingNameResolver : EntityNameResolverBase, IBreadCrumbNameResolver
    {
        public BuildingNameResolver(Lazy<IRepositoryFactory> repository):base(repository)
        {
        }

        public override bool CanResolve(Uri uri)
        {
            // Matches a substring of the whole URI text, so the view name may appear anywhere in
            // it, including the query.
            return uri.ToString().Contains("BuildingZoomView");
        }

        public IBreadCrumbName GetName(Uri uri)
        {
            var query = UriParsingHelper.ParseQuery(uri);

            var serviceObjectUri = query["ServiceObjectUri"];
            
            // A missing or empty ServiceObjectUri, or one that ends in the typed-elements
            // collection or the tile container, stands for the structure tile itself rather than a
            // single entity.
            if (string.IsNullOrEmpty(serviceObjectUri) || serviceObjectUri.EndsWith("typedelements") || serviceObjectUri.EndsWith("BuildingTileContainer"))
            {
                return new StaticBreadCrumbName(Resources.Resources.BuildingStructureTile);
            }

            return base.GetName(uri);
        }

        
    }
}
