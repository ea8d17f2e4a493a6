namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Projects;

    /// <summary>
    /// Reads system settings of a project for a given system type.
    /// </summary>
    public interface ISystemSettingsRetriever
    {
        /// <summary>
        /// True when the project uses the given system.
        /// </summary>
        bool IsUsingSystem(IProjectModel project, SystemTypeEnum systemType, IRepository repository);

        /// <exception cref="System.InvalidCastException">The found target object is not of type <typeparamref name="T" />.</exception>
        T GetSystemSettingsByType<T>(IProjectModel project, SystemTypeEnum systemType, IRepository repository) where T : class, ISystemSettingsModel;
    }
}
