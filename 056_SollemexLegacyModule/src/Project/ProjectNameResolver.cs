/*
 * Entity name resolver that claims any URI whose full text contains "OpenedProject", a
 * case-sensitive ordinal match anywhere in the string, path or query.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Data;
using Selsatia.Sollemex.Core.Navigation;

namespace Sollemex.LegacyModule.Project
{
    public class ProjectNameResolver : EntityNameResolverBase
    {
        public ProjectNameResolver(Lazy<IRepositoryFactory> repository) : base(repository)
        {
        }

        public override bool CanResolve(Uri uri)
        {
            return uri.ToString().Contains("OpenedProject");
        }
    }
}
