using Sollemex.GdsChannels.Timer.Models;

namespace Sollemex.GdsChannels.Timer.ViewModels
{
    /// <summary>
    /// The interface which defines common properties of repeat type viewmodels.
    /// </summary>
    public interface IRepeatType
    {
        /// <summary>
        /// Validity model edited by this repeat type; ReadValuesFromModel refreshes the view model
        /// from it.
        /// </summary>
        ITimerValidity Model { get; set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Updates the view model values from the model.
        /// </summary>
        void ReadValuesFromModel();
    }
}
