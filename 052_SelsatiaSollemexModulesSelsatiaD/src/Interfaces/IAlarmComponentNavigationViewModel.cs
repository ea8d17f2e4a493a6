namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    /// <summary>
    ///     The view model shown in the final navigation step for an alarm component.
    /// </summary>
    public interface IAlarmComponentNavigationViewModel : IFinalNavigationStepViewModelBase
    {
    }
}
