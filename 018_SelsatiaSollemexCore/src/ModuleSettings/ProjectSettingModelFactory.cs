/*
 * Creates a new application settings model on each call, wrapping the given id object.
 */
namespace Selsatia.Sollemex.Core.ModuleSettings
{
    using Core.Contracts.ProjectSettings;
    using Sollemex.ConfigurationServiceClient.Contracts;

    /// <inheritdoc />
    public class ProjectSettingModelFactory : IApplicationSettingsModelFactory<IApplicationSettingsModel>
    {
        /// <inheritdoc />
        public IApplicationSettingsModel Create(IIdObject idObject, string settingsId)
        {
            // Each model starts inactive and takes the settings id as its entity name.
            return new ProjectSettingModel(idObject)
            {
                IsActive = false,
                EntityName = settingsId
            };
        }
    }
}
