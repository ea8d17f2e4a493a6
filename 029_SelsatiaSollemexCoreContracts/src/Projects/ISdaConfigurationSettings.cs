namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using System.ComponentModel;

    /// <summary>
    /// This interface encapsulates the sda connection settings
    /// </summary>
    public interface ISdaConfigurationSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets a value indicating whether the Sda functionality is used
        /// </summary>
        bool IsSdaActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating wether or not the Sda parameters should be automatically set during the download process
        /// </summary>
        bool SdaAutoConnect { get; set; }

        /// <summary>
        /// Gets or sets the short connector id (16 bit for short pins, otherwise the 32 bit variant need to be used)
        /// </summary>
        string SdaShortConnectorId { get; set; }

        /// <summary>
        /// Gets or sets the Sda authorization key
        /// </summary>
        string SdaAuthorizationKey { get; set; }

        /// <summary>
        /// Gets or sets the name of the authorization key (host key name)
        /// </summary>
        string SdaAuthorizationKeyName { get; set; }

        /// <summary>
        /// Gets or sets the name of the device
        /// </summary>
        string SdaDeviceName { get; set; }
    }
}
