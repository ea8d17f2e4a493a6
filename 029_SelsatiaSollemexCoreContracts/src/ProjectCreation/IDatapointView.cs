namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// View of a real channel datapoint inside a function. Index points to the master or
    /// predecessor datapoint, and Urn names the real datapoint.
    /// </summary>
    public interface IDatapointView : IEntityItemBase
    {
        /// <summary>
        /// Gets the index of the master or predecessor datapoint within the function.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Gets the URN of the real datapoint within a channel.
        /// </summary>
        string Urn { get; }
    }
}
