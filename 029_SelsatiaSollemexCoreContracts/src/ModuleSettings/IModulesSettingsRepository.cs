namespace Selsatia.Sollemex.Core.Contracts.ModuleSettings
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;

    /// <summary>
    /// Defines the repository for module settings (cloud connector,...)
    /// </summary>
    public interface IModulesSettingsRepository
    {
        /// <summary>
        /// Get the complete module collection of module settings. One in normal cases
        /// </summary>
        ModelCollection<IModuleSettingsModel> GetModulesSettings();
    }
}
