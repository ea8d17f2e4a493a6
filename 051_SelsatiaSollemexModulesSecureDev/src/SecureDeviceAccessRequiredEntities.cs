/*
 * Ensures a project has the two settings entities this module needs. One is an SDA system settings
 * model among the project parts, and the other is an application settings model named
 * "SecureDeviceAccessSettings" among the project settings. Both go through
 * IModelCreator.GetOrCreate with a predicate that recognizes an existing entity. The application
 * settings also get an initializer for a new entity. alwaysCreate is passed through unchanged to
 * both calls.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess
{
    public class SecureDeviceAccessRequiredEntities : IModuleRequiredEntities
    {
        private readonly IModelCreator modelCreator;

        public SecureDeviceAccessRequiredEntities(IModelCreator modelCreator)
        {
            this.modelCreator = modelCreator;
        }

        public void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId,
            IDictionary<object, IEntityModel> createdEntities, bool alwaysCreate = false)
        {
            AddSystemSetting(repository, projectId, alwaysCreate);
            AddApplicationSetting(repository, projectId, alwaysCreate);
        }

        private void AddApplicationSetting(IRepository repository, IIdObject projectId, bool alwaysCreate)
        {
            modelCreator.GetOrCreate(repository, projectId, QualifiedName.ProjectSettings, alwaysCreate,
                (ISdaApplicationSettingsModel settingsModel) =>
                {
                    // Exact string comparison against the same name the initializer below assigns,
                    // so an entity created here is found on later runs.
                    return settingsModel.EntityName.Equals("SecureDeviceAccessSettings");
                }, settingsModel =>
                {
                    settingsModel.EntityName = "SecureDeviceAccessSettings";
                    // New application settings start inactive.
                    settingsModel.IsActive = false;
                });
        }

        private void AddSystemSetting(IRepository repository, IIdObject projectId,
            bool alwaysCreate)
        {
            // Only a predicate is given here, with no initializer, unlike the application settings
            // call above.
            modelCreator.GetOrCreate<ISdaSystemSettingsModel>(repository, projectId, QualifiedName.ProjectParts,
                alwaysCreate, (ISdaSystemSettingsModel settingsModel) =>
                {
                    // An existing project part counts as the SDA system settings when its
                    // SystemType is Sda.
                    return settingsModel.SystemType.Equals(SystemTypeEnum.Sda);
                });
        }
    }
}
