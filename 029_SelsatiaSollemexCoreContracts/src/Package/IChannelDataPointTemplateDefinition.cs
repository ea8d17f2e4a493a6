namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines Datapoints which can have different settings depending on the Channel
    /// </summary>
    public interface IChannelDataPointTemplateDefinition
    {
        /// <summary>
        /// This is the index of the Datapoint within the given list of Datapoints
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Default value of the Datapoint that overwrites the default value of the original value
        /// </summary>
        string DefaultValue { get; }

        /// <summary>
        /// Default value on initial load
        /// </summary>
        string DefaultValueInit { get; }

        /// <summary>
        /// Overwrites the DatapointType of the original Datapoint with Index
        /// </summary>
        string DatapointType { get; }

        /// <summary>
        /// Overwrites the SaveValue flag of the original value
        /// </summary>
        bool? SaveValue { get; }
    }
}
