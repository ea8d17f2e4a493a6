/*
 * Replaces the project's logical name with one generated from its id and writes the model back
 * through the given repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Project
{
    using Selsatia.Sollemex.Core.Contracts;

    public class ProjectTemplateCleaner : IProjectTemplateCleaner
    {
        public void Clean(IRepository repository, IProjectModel projectModel)
        {
            projectModel.LogicalName = ProjectHelper.GenerateLogicalName(projectModel.Id.Id);
            repository.Update(projectModel);
        }
    }
}
