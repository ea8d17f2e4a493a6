namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    /// <summary>
    ///     The view model shown in the final navigation step for a channel model.
    /// </summary>
    public interface IChannelNavigationViewModel : IFinalNavigationStepViewModelBase
    {
    }
}
