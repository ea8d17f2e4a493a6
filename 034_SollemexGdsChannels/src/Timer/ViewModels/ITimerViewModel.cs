using System;
using System.ComponentModel;
using Sollemex.GdsChannels.Timer.Models;

namespace Sollemex.GdsChannels.Timer.ViewModels
{
    /// <summary>
    /// Interface that provides the basic information for top level view models.
    /// </summary>
    public interface ITimerViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Gets or sets the date time.
        /// </summary>
        DateTime DateTime { get; set; }

        /// <summary>
        /// Gets the model.
        /// </summary>
        TimerModel Model { get; }

        /// <summary>
        /// Saves the timer.
        /// </summary>
        void SaveTimer();
    }
}
