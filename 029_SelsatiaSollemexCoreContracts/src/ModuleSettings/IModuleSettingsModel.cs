namespace Selsatia.Sollemex.Core.Contracts.ModuleSettings
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Model base for device panel dialogs.
    /// </summary>
    public interface IModuleSettingsModel : IEntityModel
    {
        /// <summary>
        /// The only member added on top of IEntityModel.
        /// </summary>
        bool IsActive { get; set; }
    }
}
