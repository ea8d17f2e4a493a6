using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Ui.Project.Management;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Project
{
    /// <summary>
    /// Selects the correct User Control for the given class object
    /// </summary>
    public class WorkbenchItemStyleSelector : StyleSelector
    {
        /// <summary>
        /// Gets or sets the FirmwareUpdateTileViewModel Style for a Firmware Update.
        /// </summary>
        public Style FirmwareUpdateTileStyle { get; set; }

        public Style NewProjectTileStyle { get; set; }

        /// <summary>
        /// Gets or sets the Style for a project tile.
        /// </summary>
        public Style ProjectTileStyle { get; set; }

        /// <summary>
        /// Selects the correct User Control for the given class object
        /// </summary>
        /// <param name="item">class object</param>
        /// <param name="container">dependency object</param>
        /// <returns>Style</returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // Both item and container must be non-null for a style to be chosen; otherwise null is
            // returned and the default style applies.
            FrameworkElement element = container as FrameworkElement;
            IWorkbenchItemViewModelBase workbenchItem = item as IWorkbenchItemViewModelBase;
            if (item != null && element != null)
            {
                // Checks run in this order; an item implementing several tile interfaces gets the
                // first matching style.
                if (workbenchItem is IFirmwareUpdateTileViewModel)
                {
                    return this.FirmwareUpdateTileStyle;
                }

                if (workbenchItem is INewProjectTileViewModel)
                {
                    return this.NewProjectTileStyle;
                }

                if (workbenchItem is IProjectViewModel)
                {
                    return this.ProjectTileStyle;
                }
            }

            // Items that are no workbench tile, or implement none of the three interfaces, also
            // fall through to null.
            return null;
        }
    }
}
