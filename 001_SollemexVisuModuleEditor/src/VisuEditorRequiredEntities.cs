/*
 * Makes sure a project holds the settings and application entities the visualization editor needs,
 * creating any missing ones through the model creator. The settings entity is found or created
 * under the project settings, then the generator application under the client settings, and
 * finally an editor model beneath that application, so the last step depends on the application
 * returned by the second.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor
{
    public class VisuEditorRequiredEntities : IRequiredEntitiesManager
    {
        private const string SettingsEntityName = "VisuEditorSettings";

        private readonly IModelCreator modelCreator;
        private IRequiredEntitiesCreationBuffer creationBuffer;

        public VisuEditorRequiredEntities(IModelCreator modelCreator)
        {
            this.modelCreator = modelCreator;
        }

        /// <summary>
        /// Without a shared buffer of entities other managers created.
        /// </summary>
        public void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, bool alwaysCreate = false)
        {
            // Passes a null buffer, so the overload below stores null in creationBuffer.
            EnsureRequiredEntitiesExist(repository, projectId, null, alwaysCreate);
        }

        public void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, IRequiredEntitiesCreationBuffer buffer, bool alwaysCreate = false)
        {
            creationBuffer = buffer;

            var converter = TypeDescriptor.GetConverter(typeof(QualifiedName));
            // The QualifiedName value is turned into text through its registered TypeConverter;
            // that string is both the search key and the name given to a newly created
            // application.
            var applicationName = (string)converter.ConvertTo(QualifiedName.VisuEditor, typeof(string));

            // An existing settings entity matches only by its EntityName; a new one is named and
            // activated by the initializer.
            modelCreator.GetOrCreate<IModuleSettingsModel>(
                repository,
                projectId,
                QualifiedName.ProjectSettings,
                alwaysCreate,
                s => s.EntityName.Equals(SettingsEntityName),
                s =>
                {
                    s.EntityName = SettingsEntityName;
                    s.IsActive = true;
                });

            var application = modelCreator.GetOrCreate<IApplicationModel>(
                repository,
                projectId,
                QualifiedName.VisuModule_ClientSettings,
                alwaysCreate,
                s => s.EntityName.Equals(applicationName) && s.Type.Equals(ApplicationType.VisuModuleGenerator),
                s =>
                {
                    s.EntityName = applicationName;
                    s.Type = ApplicationType.VisuModuleGenerator;
                });

            modelCreator.GetOrCreate<IVisuEditorModel>(repository, application.Id, QualifiedName.VisuEditor, alwaysCreate, null);
        }
    }
}
