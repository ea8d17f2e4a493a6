namespace Sollemex.LogicModule.Editor.Utility
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using Selsatia.Sollemex.Universal.Extensions;

    /// <summary>
    /// Lets a group of commands re-evaluate whether they can run, as one call.
    /// </summary>
    public static class CommandCollectionExtensions
    {
        public static void RaiseCanExecuteChanged(this IEnumerable<ICommand> commands)
        {
            foreach (var command in commands)
            {
                command.RaiseCanExecuteChanged();
            }
        }
    }
}
