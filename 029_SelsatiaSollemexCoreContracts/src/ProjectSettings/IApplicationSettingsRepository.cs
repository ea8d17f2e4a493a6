namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    using ConfigurationServiceClient.Contracts;

    using Selsatia.Sollemex.Core.Contracts.Projects;

    /// <summary>
    /// Typed repository for one application's settings. The parameterless Get returns that
    /// application's settings; the overload below reads them from a given project and repository.
    /// </summary>
    public interface IApplicationSettingsRepository<out TApplicationSetting> : IApplicationsSettingsRepository
        where TApplicationSetting : IApplicationSettingsModel
    {
        /// <summary>
        /// Gets the application setting that belong to the application type
        /// </summary>
        /// <returns>The application settings of the determined type</returns>
        TApplicationSetting Get();

        /// <summary>
        /// Reads the settings of this application from the given project and repository.
        /// </summary>
        IApplicationSettingsModel Get(IProjectModel projectModel, IRepository repository);
    }
}
