using Sollemex.GdsChannels.Timer.Models;

namespace Sollemex.GdsChannels.Timer.ViewModels
{
    /// <summary>
    /// The interface which defines the properties of timer type viewmodels.
    /// </summary>
    public interface ITimerType
    {
        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        ITimeInterval Model { get; set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        ITimerViewModel Parent { get; }

        /// <summary>
        /// Syncs the view model properties with the model.
        /// </summary>
        void SyncWithModel();

        /// <summary>
        /// Reads back the values from the viewmodel to the model.
        /// </summary>
        void ReadValuesFromViewModel();
    }
}
