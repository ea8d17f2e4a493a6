namespace Sollemex.VisuModule.Editor.Operations
{
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Sollemex.VisuModule.Editor.Preview;
    using System.Xml.Linq;

    /// <summary>
    /// Service used to create the XML files for service provider.
    /// </summary>
    public interface IVisualizationOutputService
    {
        /// <summary>
        /// Create XML for client project items.
        /// </summary>
        /// <param name="rootMenuItem">
        /// root menu item.
        /// </param>
        /// <returns>
        /// XML requested by the service provider.
        /// </returns>
        XElement CreateClientProjectXml(MenuItem rootMenuItem);

        /// <summary>
        /// Whether the project is ready for visualization.
        /// </summary>
        /// <param name="project">
        /// The project to check.
        /// </param>
        /// <returns>
        /// <c>true</c> if the project is valid for visualization, <c>false</c> otherwise.
        /// </returns>
        bool ReadyForVisualization(IProjectModel project);

        /// <summary>
        /// Whether the project has visualization content.
        /// </summary>
        /// <param name="project">
        /// The project to check.
        /// </param>
        /// <returns>
        /// <c>true</c> if the project has visualization content, <c>false</c> otherwise.
        /// </returns>
        bool HasVisualizationContent(IProjectModel project);
    }
}
