/*
 * Finds a project's DualTec applications in a repository and collects the file models stored under
 * them. File lookup is built on the application lookup, so both use the same filter.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Operations;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    public class DualTecArtifactsProvider : IEncryptedFilesProvider, IDualTecArtifactsProvider
    {
        public IEnumerable<IFileModel> GetFileModels(IRepository repository, IProjectModel project)
        {
            // Each DualTec application's Files child collection is merged into one flat sequence.
            return GetApplicationModels(repository, project).SelectMany(dualTecApplicationModel => repository.GetChildCollection<IFileModel>(dualTecApplicationModel, QualifiedName.Files));
        }

        public IEnumerable<IApplicationModel> GetApplicationModels(IRepository repository, IProjectModel project)
        {
            // A missing Applications collection yields an empty list rather than null, and null
            // entries reach the DualTec comparison instead of throwing.
            return repository.GetChildCollection<IApplicationModel>(project, QualifiedName.Applications)?.Where(applicationModel => Core.Contracts.ApplicationType.DualTec.Equals(applicationModel?.Type)) ?? new List<IApplicationModel>();
        }
    }
}
