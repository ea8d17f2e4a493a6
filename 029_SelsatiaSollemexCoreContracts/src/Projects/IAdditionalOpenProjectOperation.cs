namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    /// <summary>
    /// Gives the project definition to an inherited service and lets them to decide whether it should be opened or not.
    /// </summary>
    public interface IAdditionalOpenProjectOperation
    {
        /// <summary>
        /// Execute additional operation
        /// </summary>
        /// <param name="projectModel">project that is proposed to be opened</param>
        /// <returns>Operation result</returns>
        AdditionalOpenProjectOperationResult Execute(IProjectModel projectModel);
    }
}
