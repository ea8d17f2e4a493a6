using System;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.User.Model;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess
{
    /// <summary>
    /// The user whose visualization access is shown (implemented by the visualization module's VisuUserSelectionObserver).
    /// </summary>
    public interface IVisuUserSelectionObserver : INotifyPropertyChanged, IDisposable
    {
        IUserModel SelectedUser { get; set; }
    }
}
