namespace Sollemex.LegacyModule.Project.ViewModel
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

    /// <summary>
    /// The i project export operation.
    /// </summary>
    public interface IProjectExportOperation
    {
        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="projectName">
        /// The project name.
        /// </param>
        /// <param name="project">
        /// The project.
        /// </param>
        void Execute(string projectName, IDynamicModel project);
    }
}
