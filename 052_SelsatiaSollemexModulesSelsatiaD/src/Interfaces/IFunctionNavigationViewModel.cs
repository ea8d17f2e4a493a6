namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    /// <summary>
    ///     The view model shown in the final navigation step for a function.
    /// </summary>
    public interface IFunctionNavigationViewModel : IFinalNavigationStepViewModelBase
    {
    }
}
