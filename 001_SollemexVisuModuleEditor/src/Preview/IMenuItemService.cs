namespace Sollemex.VisuModule.Editor.Preview
{
    using Selsatia.Sollemex.Core.Contracts.Projects;

    /// <summary>
    /// Represents an entity that is responsible for creating the menus structure. 
    /// </summary>
    public interface IMenuItemService
    {
        /// <summary>
        /// Creates the menus structure
        /// </summary>
        /// <param name="project">
        /// The project.
        /// </param>
        /// <returns>
        /// A <see cref="MenuItem"/>, or <see langword="null"/> if no item is created.
        /// </returns>
        MenuItem CreateMenuStructure(IProjectModel project);
    }
}
