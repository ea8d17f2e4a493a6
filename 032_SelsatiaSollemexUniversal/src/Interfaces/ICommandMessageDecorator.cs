using System.Windows.Input;

namespace Selsatia.Sollemex.Universal.Interfaces
{
    /// <summary>
    /// A command that carries the message telling why it cannot run.
    /// </summary>
    public interface ICommandMessageDecorator : ICommand
    {
        /// <summary>
        /// Empty while the command can run.
        /// </summary>
        string Message { get; }
    }
}
