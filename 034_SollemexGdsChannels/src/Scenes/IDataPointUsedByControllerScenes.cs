namespace Sollemex.GdsChannels.Scenes
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;

    /// <summary>
    /// Finds the scene sets that use a data point; the module reads it to update and delete their references.
    /// </summary>
    public interface IDataPointUsedByControllerScenes : IUsedByController<IDataPointModel>
    {
    }
}
