namespace Selsatia.Sollemex.Core.Contracts.ModuleSettings
{
    /// <summary>
    /// Defines the repository for module settings by module name (eg. CloudConnector, MessengerPublish, ...)
    /// </summary>
    public interface IModuleSettingsRepository<TModuleSettingsModel> : IModulesSettingsRepository
        where TModuleSettingsModel : IModuleSettingsModel
    {
        /// <summary>
        /// Create a new instance of model to create or update.
        /// </summary>
        TModuleSettingsModel CreateInstance();

        /// <summary>
        /// Update a existing module settings model
        /// </summary>
        void Update(TModuleSettingsModel model);

        /// <summary>
        /// Get the model.
        /// </summary>
        TModuleSettingsModel Get();

        /// <summary>
        /// Creates the given model, if there is no model yet. Otherwise nothing will happen.
        /// </summary>
        /// <param name="model"> model to create </param>
        /// <param name="undoable"> defines if the action shall be undoable </param>

        void Create(TModuleSettingsModel model, bool undoable = true);
    }
}
