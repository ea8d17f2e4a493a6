namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// Encapsulates the KNX system specific settings
    /// </summary>
    public interface IKnxSystemSettingsModel : ISystemSettingsModel
    {
        /// <summary>
        /// Gets or sets whether to use a 2 level, 3 level or not free group address naming 
        /// </summary>
        /// <remarks>
        /// The corresponding metadata service should hold this information so that 
        /// IGraceConfigurationService could check if a free naming could be applied or not.
        /// Up until now (13.10.2017) we didn't have a metadata entry for it. So these settings
        /// still have to be made before a scope data exist.
        /// </remarks>
        GroupAddressStyleEnum GroupAddressStyle { get; set; }
    }
}
