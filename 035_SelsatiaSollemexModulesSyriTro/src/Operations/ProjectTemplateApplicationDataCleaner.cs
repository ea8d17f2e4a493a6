/*
 * Resets every file model that the injected encrypted-files provider returns for a project. Each
 * file's data is replaced with the shared default non-null data, and each change is written back
 * to the repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;

namespace Selsatia.Sollemex.Modules.SyriTro.Operations
{
    internal class ProjectTemplateApplicationDataCleaner : IProjectTemplateCleaner
    {
        private readonly IEncryptedFilesProvider dualTecFileProvider;

        public ProjectTemplateApplicationDataCleaner(IEncryptedFilesProvider dualTecFileProvider)
        {
            this.dualTecFileProvider = dualTecFileProvider;
        }

        public void Clean(IRepository repository, IProjectModel projectModel)
        {
            var dualTecAppFiles = dualTecFileProvider.GetFileModels(repository, projectModel);
            foreach (var fileModel in dualTecAppFiles)
            {
                // The default constant is used rather than null, which matches the content new
                // DualTec files get when they are created.
                fileModel.Data = FileModelConstants.DefaultNonNullData;
                repository.Update(fileModel);
            }
        }
    }
}
