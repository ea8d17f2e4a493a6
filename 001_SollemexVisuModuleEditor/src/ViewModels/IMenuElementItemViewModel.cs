namespace Sollemex.VisuModule.Editor.ViewModels
{
    using System.ComponentModel;
    using Sollemex.VisuModule.Editor.Models;
    using Sollemex.VisuModule.Editor.Types;
    using Microsoft.Practices.Prism.Commands;
    using Prism.Interactivity.InteractionRequest;

    /// <summary>
    /// Menu element item view model.
    /// </summary>
    public interface IMenuElementItemViewModel
    {
        /// <summary>
        /// Gets a model.
        /// </summary>
        IMenuElementItem Model { get; }
    }
}
