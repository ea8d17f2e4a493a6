using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;

using Sollemex.VisuModule.Editor.Models;

using Microsoft.Practices.Prism.ViewModel;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    /// <summary>
    /// ViewModel for MenuElementItems.
    /// </summary>
    public class MenuElementItemViewModel : NotificationObject, IMenuElementItemViewModel
    {
        /// <summary>
        /// Set once at construction, so Model never changes and raises no notification.
        /// </summary>
        private readonly IMenuElementItem model;

        /// <summary>
        /// Initializes a new instance of the MenuElementItemViewModel class.
        /// </summary>
        /// <param name="model">Model for this ViewModel</param>
        public MenuElementItemViewModel(IMenuElementItem model)
        {
            this.model = model;
        }

        /// <summary>
        /// Getter for model
        /// </summary>
        public IMenuElementItem Model
        {
            get
            {
                return this.model;
            }
        }
    }
}
