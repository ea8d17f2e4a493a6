/*
 * Gives the SDA module access to the SDA system settings of the project that is open, and reports
 * the SDA system type.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Service
{
    public class SdaSystemSettingsService : ISdaSystemSettingsService
    {
        private readonly ICurrentProjectProvider projectProvider;

        public SdaSystemSettingsService(ICurrentProjectProvider projectProvider)
        {
            this.projectProvider = projectProvider;
        }

        /// <summary>
        /// The value is not cached: each read asks the project provider again, so it follows
        /// whichever project is open at that moment.
        /// </summary>
        public ISystemSettingsModel SystemSettings => projectProvider.GetSystemSettings<ISdaSystemSettingsModel>();

        public SystemTypeEnum SystemType => SystemTypeEnum.Sda;
    }
}
