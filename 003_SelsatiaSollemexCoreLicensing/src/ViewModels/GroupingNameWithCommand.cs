/*
 * Immutable holder that pairs a group label with a command, set once through the constructor;
 * unless given, ShowCommand is true and ToolTip is null. Nothing checks the arguments, so a null
 * name or command is stored as is.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Licensing;

namespace Selsatia.Sollemex.Core.Licensing.ViewModels
{
    /// <inheritdoc />
    public class GroupingNameWithCommand : IGroupingNameWithCommand
    {
        /// <inheritdoc />
        public GroupingNameWithCommand(string name, ICommand command, bool showCommand = true, string tooltip = null)
        {
            Name = name;
            Command = command;
            ShowCommand = showCommand;
            ToolTip = tooltip;
        }

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public ICommand Command { get; }

        /// <inheritdoc />
        public bool ShowCommand { get; }

        /// <inheritdoc />
        public string ToolTip { get; }
    }
}
