using System.ComponentModel;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LogicModule.Editor
{
     /// <summary>
    /// Ensures entities required by the Logic Editor are created.
    /// </summary>
    public class LogicEditorRequiredEntities : IModuleRequiredEntities
    {
        private readonly IModelCreator modelCreator;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="modelCreator">Creates a new model.</param>
        public LogicEditorRequiredEntities(IModelCreator modelCreator)
        {
            this.modelCreator = modelCreator;
        }

        /// <inheritdoc />
        public void EnsureRequiredEntitiesExist(IRepository repository, IIdObject projectId, System.Collections.Generic.IDictionary<object, IEntityModel> createdEntities, bool alwaysCreate = false)
        {
            // The converter turns the qualified name into the same string form that is stored as
            // the application name, which keeps lookup and creation in step.
            var typeConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));

            // assign to variable to avoid delegate allocation 
            var logicApplicationName = (string)typeConverter.ConvertTo(QualifiedName.Logic, typeof(string));

            // Create the logic editor settings.
            this.modelCreator.GetOrCreate<IApplicationSettingsModel>(
                repository,
                projectId,
                QualifiedName.ProjectSettings,
                alwaysCreate,
                s => s.EntityName.Equals("LogicEditorSettings"),
                s =>
                {
                    s.EntityName = "LogicEditorSettings";
                    // New logic editor settings start inactive.
                    s.IsActive = false;
                });

            // Create Logical Application
            var logicalApplication = this.modelCreator.GetOrCreate<IApplicationModel>(
                repository,
                projectId,
                QualifiedName.Applications,
                alwaysCreate,
                s => s.EntityName.Equals(logicApplicationName) && s.Type.Equals(ApplicationType.Logic),
                s =>
                {
                    s.EntityName = logicApplicationName;
                    s.LogicalName = s.EntityName;
                    s.Type = ApplicationType.Logic;
                });

            // now create logic module which is required by the civil checker
            var logic = this.modelCreator.GetOrCreate<ILogicModel>(
                repository,
                logicalApplication.Id,
                QualifiedName.Logic,
                alwaysCreate);

            // Logic Controller requires that for each connections page there is a corresponding SmartObject
            // Create DeviceTile with a special DeviceId
            this.modelCreator.GetOrCreate<IDeviceTileModel>(
                repository,
                logic.Id,
                QualifiedName.DeviceTiles,
                alwaysCreate,
                d => d.DeviceId.Equals(System.Guid.Empty.ToString()),
                d =>
                {
                    d.DeviceId = System.Guid.Empty.ToString();
                    // With alwaysCreate set, each GetOrCreate makes a new entity even when a match
                    // exists.
                    d.TileSize = 1;
                });
        }
    }
}
