using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    /// <summary>
    /// Model for the generic KNX datapoints.
    /// </summary>
    public class GdsKnxDataPointModel : ModelBase
    {
        /// <summary>
        /// The field initializer and the constructor both set a new list. The setter below accepts
        /// whatever list it is given, including null.
        /// </summary>
        private IList<ushort> listenerGroupAddresses = new List<ushort>();

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsKnxDataPointModel" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="dataPointName">The name of the data point.</param>
        /// <param name="logicalName">The logical name.</param>
        /// <param name="valueTypeUrn">The value type urn.</param>
        /// <param name="valueSubTypeUrn">The value sub type urn.</param>
        /// <param name="operationFlags">The operation flags.</param>
        public GdsKnxDataPointModel(IIdObject id, 
            string dataPointName, 
            string logicalName, 
            string valueTypeUrn, 
            string valueSubTypeUrn, 
            IOperationFlags operationFlags)
            :base(id)
        {
            this.DataPointName = dataPointName;
            this.LogicalName = logicalName;
            this.ValueTypeUrn = valueTypeUrn;
            this.ValueSubTypeUrn = valueSubTypeUrn;
            this.OperationFlags = operationFlags;
            // String and object fields start as empty strings, not null, so Serialize always has
            // something to write for a freshly created model.
            this.Range = string.Empty;
            this.Value = string.Empty;
            this.LastValue = string.Empty;
            this.DefaultValue = string.Empty;
            this.EventAlways = false;
            this.CacheTimeout = 0;
            this.PollingInterval = 0;
            // Zero is also what the parser stores for a missing or invalid group address, so 0
            // cannot be told apart from an address that was never set.
            this.ReadGroupAddress = 0;
            this.WriteGroupAddress = 0;
            this.listenerGroupAddresses = new List<ushort>();
        }

        /// <summary>
        /// Gets or sets the name of the data point.
        /// </summary>
        /// <value>
        /// The name of the data point.
        /// </value>
        public string DataPointName { get; set; }

        /// <summary>
        /// Gets the logical name.
        /// </summary>
        /// <value>
        /// The logical name.
        /// </value>
        public string LogicalName { get; private set; }

        /// <summary>
        /// Gets the value type urn.
        /// </summary>
        /// <value>
        /// The value type urn.
        /// </value>
        public string ValueTypeUrn { get; private set; }

        /// <summary>
        /// Gets the value sub type urn.
        /// </summary>
        /// <value>
        /// The value sub type urn.
        /// </value>
        public string ValueSubTypeUrn { get; private set; }

        /// <summary>
        /// Gets or sets the operation flags.
        /// </summary>
        /// <value>
        /// The operation flags.
        /// </value>
        public IOperationFlags OperationFlags { get; set; }

        /// <summary>
        /// Gets or sets the range.
        /// </summary>
        /// <value>
        /// The range.
        /// </value>
        public string Range { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the last value.
        /// </summary>
        /// <value>
        /// The last value.
        /// </value>
        public object LastValue { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [event always].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [event always]; otherwise, <c>false</c>.
        /// </value>
        public bool EventAlways { get; set; }

        /// <summary>
        /// Gets or sets the cache timeout.
        /// </summary>
        /// <value>
        /// The cache timeout.
        /// </value>
        public int CacheTimeout { get; set; }

        /// <summary>
        /// Gets or sets the polling interval.
        /// </summary>
        /// <value>
        /// The polling interval.
        /// </value>
        public int PollingInterval { get; set; }

        /// <summary>
        /// Gets or sets the read group address.
        /// </summary>
        /// <value>
        /// The read group address.
        /// </value>
        public ushort ReadGroupAddress { get; set; }

        /// <summary>
        /// Gets or sets the write group address.
        /// </summary>
        /// <value>
        /// The write group address.
        /// </value>
        public ushort WriteGroupAddress { get; set; }

        /// <summary>
        /// Gets or sets the listener group addresses.
        /// </summary>
        /// <value>
        /// The listener group addresses.
        /// </value>
        public IList<ushort> ListenerGroupAddresses
        {
            // Returns the live list, not a copy, so changes made by callers show up on this model.
            get { return this.listenerGroupAddresses; }
            set { this.listenerGroupAddresses = value; }
        }
    }
}
