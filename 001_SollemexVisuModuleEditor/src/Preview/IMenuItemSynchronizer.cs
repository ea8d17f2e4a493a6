namespace Sollemex.VisuModule.Editor.Preview
{
    using Selsatia.Sollemex.Core.Contracts.Projects;

    /// <summary>
    /// Synchronizes the <see cref="MenuItem"/> (old) with the <see cref="IProjectModel"/> (new) state, creates new <see cref="MenuItem"/>'s and removes invalid <see cref="MenuItem"/>'s.
    /// </summary>
    public interface IMenuItemSynchronizer
    {
        /// <summary>
        /// Applies changes. The project is the model you should rely. The <see cref="MenuItem"/> must be brought into the correct state.
        /// </summary>
        /// <param name="project">
        /// Project containing <see cref="IProjectModel"/> structure.
        /// </param>
        /// <param name="menuItem">
        /// The <see cref="MenuItem"/> structure.
        /// </param>
        void Apply(IProjectModel project, MenuItem menuItem);
    }
}
