namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model
{
    /// <summary>
    /// Timer of a function: a switch time set that belongs to a visualization function.
    /// </summary>
    public interface IFunctionTimerModel : ISwitchTimeSetModel
    {
    }
}
