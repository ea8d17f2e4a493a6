namespace Selsatia.Sollemex.Core.Project.ProjectCreation.Models
{
    /// <summary>
    /// Datapoint carrying KNX group addresses, data type, defaults and persistence.
    /// </summary>
    internal class KnxDatapoint : Datapoint, Contracts.ProjectCreation.IKnxDatapoint
    {
        /// <summary>
        /// Gets the read group address of this <see cref="KnxDatapoint"/>
        /// </summary>
        public ushort ReadGroupAddress { get; internal set; }
        
        /// <summary>
        /// Gets the write group address of this <see cref="KnxDatapoint"/>
        /// </summary>
	    public ushort WriteGroupAddress { get; internal set; }

        /// <summary>
        /// Gets the listener group address of this <see cref="KnxDatapoint"/>
        /// </summary>
        public ushort[] ListenerGroupAddresses { get; internal set; }

        /// <summary>
        /// Gets the KNX type of this <see cref="KnxDatapoint"/>
        /// </summary>
        public string DataTypeKnx { get; internal set; }

        /// <summary>
        /// Gets the (sometimes ambiguous) KNX type name for this <see cref="KnxDatapoint"/>
        /// </summary>
	    public string DataTypeKnxString { get; internal set; }

        /// <summary>
        /// Gets the initial default value for this <see cref="KnxDatapoint"/>
        /// </summary>
        public string DefaultValueInit { get; internal set; }

        /// <summary>
        /// Gets the default value for this <see cref="KnxDatapoint"/>
        /// </summary>
        public string DefaultValue { get; internal set; }

        /// <summary>
        /// Gets a value representing whether the value associated with this <see cref="KnxDatapoint"/> should be persisted.
        /// </summary>
        public bool PersistValue { get; internal set; }
    }
}
