namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Datapoint with its KNX bus settings. Read and write group addresses are separate values.
    /// Some datapoints react only to the listed listener addresses. Both the DPT-style and the
    /// plain-number datatype forms are kept, because either form may be needed. PersistValue keeps
    /// the value across a device reset.
    /// </summary>
    public interface IKnxDatapoint : IDatapoint
    {
        /// <summary>
        /// The read group address
        /// </summary>
        ushort ReadGroupAddress { get; }

        /// <summary>
        /// The write group address
        /// </summary>
        ushort WriteGroupAddress { get; }

        /// <summary>
        /// Some datapoints are only able to react to certain addresses 
        /// e.g. generics are able to listen to /0/0|0 and /0/0|1
        /// </summary>
        ushort[] ListenerGroupAddresses { get; }

        /// <summary>
        /// the knx datatype string e.g. DPT-9.001
        /// </summary>
        string DataTypeKnx { get; }

        /// <summary>
        /// the knx datatype string e.g. z. B. 14.162
        /// </summary>
        string DataTypeKnxString { get; }

        /// <summary>
        /// Gets the default value init.
        /// </summary>
        string DefaultValueInit { get; }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        string DefaultValue { get; }

        /// <summary>
        /// Whether this value shall be persist upon device reset
        /// </summary>
        bool PersistValue { get; }
    }
}
