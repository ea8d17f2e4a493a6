namespace Selsatia.Sollemex.Core.Contracts.ChangeIcon
{
    /// <summary>
    ///     Information to support theming
    /// </summary>
    public interface IChangeIconContext
    {
        /// <summary>
        ///     The Model as entry point of
        /// </summary>
        IVisualizationElementHostModel Model { get; set; }
    }
}
