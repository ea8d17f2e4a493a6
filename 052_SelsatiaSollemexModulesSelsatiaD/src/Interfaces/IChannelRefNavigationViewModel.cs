namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    /// <summary>
    ///     The view model shown in the final navigation step for a channel reference.
    /// </summary>
    public interface IChannelRefNavigationViewModel : IFinalNavigationStepViewModelBase
    {
    }
}
