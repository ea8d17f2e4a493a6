using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;

namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    /// <summary>
    /// Describes a repository than can handle but one module settings model.
    /// </summary>
    /// <typeparam name="TModuleSettingsModel">The type this repository is built for.</typeparam>
    public interface IModuleSettingsRepository<TModuleSettingsModel> : IModulesSettingsRepository where TModuleSettingsModel : IModuleSettingsModel
    {
        /// <summary>
        /// CreateInstance builds a new model and Create stores it; pass undoable false to keep the
        /// creation out of undo history.
        /// </summary>
        TModuleSettingsModel CreateInstance();
        void Update(TModuleSettingsModel model);
        /// <summary>
        /// Returns the single settings model this repository handles.
        /// </summary>
        TModuleSettingsModel Get();
        void Create(TModuleSettingsModel model, bool undoable = true);
    }
}
