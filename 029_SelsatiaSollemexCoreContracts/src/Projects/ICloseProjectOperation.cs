namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Closes a project identified by its id object.
    /// </summary>
    public interface ICloseProjectOperation
    {
        /// <summary>
        /// Closes the project
        /// </summary>
        /// <param name="projectId">project id that should be closed.</param>
        void Execute(IIdObject projectId);
    }
}
