namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
    using System.Windows.Input;

    /// <summary>
    /// Moves a channel of the given type to the device handed in as the command parameter.
    /// </summary>
    public interface IChangeRunsOnCommand<TChannelType> : ICommand
    {
    }
}
