using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Models
{
    /// <summary>
    /// ISdaApplicationSettingsModel implementation.
    /// </summary>
    public class SdaApplicationSettingsModel : ProjectSettingModel, ISdaApplicationSettingsModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SdaApplicationSettingsModel"/> class.
        /// </summary>
        /// <param name="idObject">The id object.</param>
        public SdaApplicationSettingsModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
