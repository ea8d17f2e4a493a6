/*
 * Gives door communication code access to the current project's door communication system settings
 * and to its system type.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Services
{
    public class DoorCommunicationSystemSettingsService : IDoorCommunicationSystemSettingsService
    {
        private readonly ICurrentProjectProvider projectProvider;
        private readonly Lazy<SystemTypeEnum> systemType;

        public DoorCommunicationSystemSettingsService(ICurrentProjectProvider projectProvider, IRepositoryFactory repositoryFactory)
        {
            this.projectProvider = projectProvider;
            // The system type is read from the settings once, on first access, and cached for this
            // instance's lifetime. Later changes to the settings do not change it.
            systemType = new Lazy<SystemTypeEnum>(() => SystemSettings.SystemType);
        }

        /// <summary>
        /// Fetched anew from the project provider on every access, unlike SystemType.
        /// </summary>
        public ISystemSettingsModel SystemSettings => projectProvider.GetSystemSettings<IDoorCommunicationSystemSettingsModel>();
        
        public SystemTypeEnum SystemType => systemType.Value;
    }
}
