/*
 * Provides breadcrumb names for opened-project URIs, using the name lookup from the base class.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.Core.Navigation.BreadCrumbNameResolvers;
using JetBrains.Annotations;
using System;

namespace Selsatia.Sollemex.Core.Project
{
    public class ProjectNameResolver : EntityNameResolverBase, IBreadCrumbNameResolver
    {
        public ProjectNameResolver([NotNull] Lazy<IRepositoryFactory> repository) : base(repository)
        {
        }

        public override bool CanResolve(Uri uri)
        {
            // Only the original string is checked, case-sensitively, so "OpenedProject/1" matches
            // and "openedproject/1" does not.
            return uri.OriginalString.StartsWith("OpenedProject");
        }

        /// <summary>
        /// Hides the base method with new and passes the call straight through.
        /// </summary>
        public new IBreadCrumbName GetName(Uri uri)
        {
            return base.GetName(uri);
        }
    }
}
