namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// Device project status together with its configuration as JSON.
    /// </summary>
    public interface IProjectConfigurationResult : IGetProjectStatus
    {
        /// <summary>
        /// Gets the configuration as json
        /// </summary>
        string ProjectConfiguration { get; }
    }
}
