/*
 * Looks up the visual editor settings of the project that is currently open. It takes the project
 * from currentProjectProvider and opens a repository just for this call. It then reads the
 * settings collection found under the project's ProjectSettings child URI. The first entry is
 * returned, or null when that collection is empty.
 */
namespace Sollemex.VisuModule.Editor.Models
{
    #region

    using System.Linq;

    using Sollemex.VisuModule.Editor.Contracts.Public;

    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    #endregion

    public class VisuEditorSettingsModelProvider : IVisuEditorSettingsModelProvider
    {
        private readonly ICurrentProjectProvider currentProjectProvider;

        private readonly IRepositoryFactory repositoryFactory;

        public VisuEditorSettingsModelProvider(IRepositoryFactory repositoryFactory, ICurrentProjectProvider currentProjectProvider)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
        }

        public IVisuEditorSettingsModel GetModel()
        {
            // A project must be open, since its Id builds the collection URI below.
            var currentOpenedProject = this.currentProjectProvider.GetCurrentOpenedProject();
            using (var repo = this.repositoryFactory.CreateRepository())
            {
                var visuEditorSettingsModelCollection =
                    repo.GetCollection<IVisuEditorSettingsModel>(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.GetChildCollectionUri(currentOpenedProject.Id.UriString, QualifiedName.ProjectSettings));
                // FirstOrDefault runs inside the using block, so the item is taken before the
                // repository is disposed.
                return visuEditorSettingsModelCollection.FirstOrDefault();
            }
        }
    }
}
