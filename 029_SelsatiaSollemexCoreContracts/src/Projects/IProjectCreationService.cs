namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
    using System.Threading.Tasks;

    /// <summary>
    /// Import a terminal or template project from can file and delivers an IProjectCreationResult object
    /// </summary>
    public interface IProjectCreationService
    {
        /// <summary>
        /// Creates a project from jsonDoc
        /// </summary>
        /// <param name="jsonDoc">project as json</param>
        /// <returns>project creation result object</returns>
        IProjectCreationResult CreateProjectFromJson(string jsonDoc);
        
        /// <summary>
        /// Imports the project from file
        /// </summary>
        /// <param name="fileName">file to import</param>
        /// <remarks>
        ///     For terminal projects in the list (Terminal, Terminalplus and Smarthomeserver)
        /// </remarks>
        /// <returns>Converted project and message</returns>
        Task<IProjectCreationResult> CreateProjectFromTerminal(string fileName);

        /// <summary>
        /// Imports the project from file
        /// </summary>
        /// <param name="templateFile">file to import</param>
        /// <remarks>
        ///     format can be omur, app for Selsatia KNX Projects and json for Selsatia X1 and As2 Templates.  
        /// </remarks>
        /// <returns>Converted project and message</returns>
        Task<IProjectCreationResult> CreateProjectFromTemplate(string templateFile);
    }
}
