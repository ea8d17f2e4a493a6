using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Models
{
    /// <summary>
    /// Model for Secure Device Access system settings
    /// </summary>
    public class SdaSystemSettingsModel : ProjectPartModel, ISdaSystemSettingsModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SdaSystemSettingsModel"/> class.
        /// </summary>
        /// <param name="idObject">Id object containing the guid.</param>
        public SdaSystemSettingsModel(IIdObject idObject)
            : base(idObject)
        {
            // The fixed SystemType is what CanExecute in the parser matches on, so changing it
            // detaches this model from its parser.
            this.SystemType = SystemTypeEnum.Sda;
            this.EntityName = "Secure Device Access System Settings";
        }

        /// <summary>
        /// Gets or sets a value indicating whether SDA communication is active.
        /// </summary>
        public bool IsSdaActive
        {
            // The values are kept in the base class store under the caller's member name, so the
            // property name is also the storage key.
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>Gets or sets a value indicating whether connects automatic to Secure Device Access.</summary>
        public bool SdaAutoConnect
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the SDA short connector id.
        /// </summary>
        public string SdaShortConnectorId
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the SDA authorization key.
        /// </summary>
        public string SdaAuthorizationKey
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the name of the SDA authorization key name.
        /// </summary>
        public string SdaAuthorizationKeyName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets the name of the SDA device name.
        /// </summary>
        public string SdaDeviceName
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
    }
}
