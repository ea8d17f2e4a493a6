/*
 * Reads and writes one module's settings, stored as entries in the project-settings child
 * collection of the currently opened project and picked out by settingsId. Each call opens its own
 * repository from the factory and disposes it before returning, so calls share no repository
 * state. Get filters what GetModulesSettings returns by entity name. CreateInstance builds an
 * unsaved model with a fresh id under the current project, which Create then persists. Update
 * saves changes to a model that already exists.
 */
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.ModuleSettings
{
    public class ModuleSettingsRepository<TModuleSettingsModel> : Contracts.ModuleSettings.IModuleSettingsRepository<TModuleSettingsModel> where TModuleSettingsModel : class, IModuleSettingsModel
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly string settingsId;
        private readonly IModuleSettingsModelFactory<TModuleSettingsModel> modelFactory;

        public ModuleSettingsRepository(ICurrentProjectProvider currentProjectProvider, IRepositoryFactory repositoryFactory, string settingsId, IModuleSettingsModelFactory<TModuleSettingsModel> modelFactory)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
            this.settingsId = settingsId;
            this.modelFactory = modelFactory;
        }

        public TModuleSettingsModel Get()
        {
            // Returns null when no entry's EntityName equals settingsId; if the matching entry is
            // not a TModuleSettingsModel, the explicit cast throws InvalidCastException.
            return (TModuleSettingsModel)GetModulesSettings().FirstOrDefault(m => m.EntityName == settingsId);
        }

        public void Create(TModuleSettingsModel model, bool undoable = true)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                repository.Create(model);
                // The save is labelled with the "CreateModuleSettings" key and a localization
                // element built from settingsId, and the caller's undoable flag, true by default,
                // is passed through.
                repository.SaveChanges("CreateModuleSettings", undoable, new LocalizationElement(settingsId));
            }
        }

        public TModuleSettingsModel CreateInstance()
        {
            var currentOpenedProject = currentProjectProvider.GetCurrentOpenedProject();
            // The id is built from the project's URI string and the ProjectSettings qualified
            // name, the same branch GetModulesSettings reads from. Nothing is stored here: pass
            // the result to Create to persist it.
            return modelFactory.Create(IdObject.CreateNewId(currentOpenedProject.Id.UriString, QualifiedName.ProjectSettings), settingsId);
        }

        public void Update(TModuleSettingsModel model)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                repository.Update(model);
                // This uses the SaveChanges overload without an undoable argument, unlike Create.
                repository.SaveChanges("UpdateModuleSettings", new LocalizationElement(settingsId));
            }
        }

        public ModelCollection<IModuleSettingsModel> GetModulesSettings()
        {
            var currentOpenedProject = currentProjectProvider.GetCurrentOpenedProject();
            using (var repository = repositoryFactory.CreateRepository())
            {
                // The cast requires that GetChildCollection return a ModelCollection instance,
                // otherwise it throws InvalidCastException.
                return (ModelCollection<IModuleSettingsModel>)repository.GetChildCollection<IModuleSettingsModel>(currentOpenedProject, QualifiedName.ProjectSettings);
            }
        }
    }
}
