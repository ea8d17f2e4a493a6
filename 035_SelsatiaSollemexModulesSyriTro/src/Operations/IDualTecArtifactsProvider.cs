/*
 * Returns the application models for a project, read through a repository that the caller passes
 * in.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
    internal interface IDualTecArtifactsProvider
    {
        IEnumerable<IApplicationModel> GetApplicationModels(IRepository repository, IProjectModel project);
    }
}
