/*
 * Exposes the current project's alarm system settings, the system type they declare, and the one
 * sub-device under the settings' physical device. SystemSettings asks the project provider again
 * on every read, whereas SystemType is taken from the settings on first access and then kept, so
 * later changes to the settings' system type are not seen through it.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    public class AlarmSystemSettingsService : IAlarmSystemSettingsService
    {
        private readonly ICurrentProjectProvider currentProjectProvider;

        private IRepositoryFactory repositoryFactory;

        private Lazy<SystemTypeEnum> systemType;

        public AlarmSystemSettingsService(ICurrentProjectProvider projectProvider, IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = projectProvider;
            // Deferred so the constructor does no settings lookup; the first read of SystemType
            // fixes the value.
            this.systemType = new Lazy<SystemTypeEnum>(() => this.SystemSettings.SystemType);
        }

        public ISystemSettingsModel SystemSettings
        {
            get
            {
                return this.currentProjectProvider.GetSystemSettings<IAlarmSystemSettingsModel>();
            }
        }

        public SystemTypeEnum SystemType
        {
            get
            {
                return this.systemType.Value;
            }
        }

        /// <summary>
        /// Returns null when there are no settings or no physical device; Single throws if there
        /// are several physical devices or the device does not have exactly one sub-device.
        /// </summary>
        public ISubDeviceModel GetSubDevice()
        {
            if (this.SystemSettings != null)
            {
                using (var repository = this.repositoryFactory.CreateRepository())
                {
                    var physicalDevices = repository.GetChildCollection<IPhysicalDeviceModel>(this.SystemSettings, QualifiedName.Devices);
                    if (physicalDevices.Any())
                    {
                        return repository.GetChildCollection<ISubDeviceModel>(physicalDevices.Single(), QualifiedName.SubDevices).Single();
                    }
                }
            }

            return null;
        }
    }
}
