namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model
{
    /// <summary>
    /// The scene set of a scene function: its scene references are data point views.
    /// </summary>
    public interface IFunctionSceneModel : ISceneSetModel
    {
    }
}
