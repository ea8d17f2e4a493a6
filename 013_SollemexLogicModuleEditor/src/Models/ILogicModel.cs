namespace Sollemex.LogicModule.Editor.Models
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// The logic model of a logic application: the parent of its logic pages and device tiles.
    /// </summary>
    public interface ILogicModel : IEntityModel
    {
    }
}
