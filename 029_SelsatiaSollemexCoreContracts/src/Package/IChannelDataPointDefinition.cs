namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Definition of a Datapoint within a Channel
    /// </summary>
    public interface IChannelDataPointDefinition : IDataPointDefinition
    {
        /// <summary>
        /// The index at which in the List of DataPoints can be found
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Defines if this Datapoint is mandatory
        /// A non mandatory DataPoint is sent to the device only if the XMLRPC version 1.18 in the discovery message
        /// </summary>
        string Mandatory { get; }

        /// <summary>
        /// The channel readable flag.
        /// </summary>
        string Read { get; }

        /// <summary>
        /// The channel writable flag.
        /// </summary>
        string Write { get; }

        /// <summary>
        /// The channel eventing flag.
        /// </summary>
        string Event { get; }
    }
}
