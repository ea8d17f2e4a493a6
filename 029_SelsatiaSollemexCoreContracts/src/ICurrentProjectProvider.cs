using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// This service allows opening and closing a project or retrieving which project is currently open 
    /// </summary>
    public interface ICurrentProjectProvider
    {
        bool IsProjectOpen();

        bool CloseProject();

        /// <summary>
        /// Gets the id of the currently opened project.
        /// </summary>
        /// <returns></returns>
        IIdObject GetCurrentProjectId();

        /// <summary>
        /// The result tells how opening the project ended.
        /// </summary>
        ProjectOpenResult OpenProject(IProjectModel projectModel);

        IProjectModel GetCurrentOpenedProject();

        bool IsProjectOpen(IServiceObject project);

        void ForceCloseProject();

        void UpdateLastChangedProperty(IRepository repository);

        bool IsInProject(IServiceObject trans);

        bool IsInProject(IIdObject trans);
        /// <summary>
        /// T must be a settings model class; fetches the system settings of that type from the open
        /// project.
        /// </summary>
        T GetSystemSettings<T>() where T : class, ISystemSettingsModel;
        ISystemSettingsModel GetSystemSettingsByType(SystemTypeEnum systemType);
        IEnumerable<ISystemSettingsModel> GetSystemsSettings();
    }
}
