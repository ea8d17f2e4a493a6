namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Is used to activate or deactivate specific applications
    /// </summary>
    public interface IApplicationActivationService
    {
        /// <summary>
        /// Deactivates the application settings that belong to the given system type.
        /// </summary>
        void DeactivateApplicationSettings(SystemTypeEnum deactivatedSystemType, IRepository repository);
        /// <summary>
        /// Activates every application of the given system.
        /// </summary>
        void ActivateAllApplications(SystemTypeEnum activatedApplication, IRepository repository);
    }
}
