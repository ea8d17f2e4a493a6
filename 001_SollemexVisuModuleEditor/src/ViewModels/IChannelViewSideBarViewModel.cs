namespace Sollemex.VisuModule.Editor.ViewModels
{
    using Sollemex.VisuModule.Editor.Models;
    using Microsoft.Practices.Prism.Commands;
    using System.Windows.Input;

    /// <summary>
    /// ChannelView Side Bar View Model
    /// </summary>
    public interface IChannelViewSideBarViewModel
    {
        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        ChannelView Model { get; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; set; }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        /// <value>The save command.</value>
        ICommand SaveCommand { get; }
    }
}
