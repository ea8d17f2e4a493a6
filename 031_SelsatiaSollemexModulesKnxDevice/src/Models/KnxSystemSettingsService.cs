/*
 * Gives the KNX module access to the current project's system settings. SystemSettings reads them
 * anew from the project provider on every access.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.KnxDevices.Contracts.Services;
using System;

namespace Selsatia.Sollemex.Modules.KnxDevices.Models
{
    public class KnxSystemSettingsService : IKnxSystemSettingsService
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly Lazy<SystemTypeEnum> systemType;

        public KnxSystemSettingsService(ICurrentProjectProvider projectProvider)
        {
            currentProjectProvider = projectProvider;
            // Evaluated on the first read of SystemType and then kept for this service's lifetime,
            // while SystemSettings itself is fetched on each access.
            systemType = new Lazy<SystemTypeEnum>(() => SystemSettings.SystemType);
        }

        public ISystemSettingsModel SystemSettings
        {
            get
            {
                return currentProjectProvider.GetSystemSettings<IKnxSystemSettingsModel>();
            }
        }

        public SystemTypeEnum SystemType
        {
            get { return systemType.Value; }
        }
    }
}
