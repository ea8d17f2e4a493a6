namespace Selsatia.Sollemex.Core.Contracts.ModuleSettings
{
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// Describes a factory to create a <see cref="IModuleSettingsModel"/>
    /// </summary>
    /// <typeparam name="TModuleSettingsModel">
    /// The type of <see cref="IModuleSettingsModel"/> that the factory creates.
    /// </typeparam>
    public interface IModuleSettingsModelFactory<TModuleSettingsModel>
        where TModuleSettingsModel : IModuleSettingsModel
    {
        /// <summary>
        /// Creates a <see cref="IModuleSettingsModel"/> instance.
        /// </summary>
        /// <param name="idObject">The idObject of the parent entity.</param>
        /// <param name="settingsId">
        /// The id to set on the settings model that will be created.
        /// </param>
        TModuleSettingsModel Create(IIdObject idObject, string settingsId);
    }
}
