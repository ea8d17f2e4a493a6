/*
 * Non-generic lookup of application settings models: as a collection, by setting id, or by
 * project, repository and id. IApplicationSettingsRepository<T> extends it.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    using ConfigurationServiceClient.Contracts;

    using Universal.Collections;

    public interface IApplicationsSettingsRepository
    {
        /// <summary>
        /// The repository argument is optional and defaults to null.
        /// </summary>
        IObservableCollection<IApplicationSettingsModel> GetApplicationsSettings(IRepository repository = null);

        IApplicationSettingsModel GetApplicationSetting(string settingId);

        IApplicationSettingsModel Get(
            Selsatia.Sollemex.Core.Contracts.Projects.IProjectModel projectModel,
            IRepository repository,
            string id);
    }
}
