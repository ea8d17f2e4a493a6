using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.DAL
{
    /// <summary>
    /// DataPoint
    /// </summary>
    public abstract class DataPointTemplateBase : EntityModelBase, IDataPointInfo
    {
        /// <summary>
        /// Used only by Serialize; no null check is made here.
        /// </summary>
        private readonly IEntityParser serializer;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPointTemplateBase"/> class.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        /// <param name="entityName">Name of the entity.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        /// <param name="logicalName">Name of the logical.</param>
        /// <param name="operationFlags">The operation flags.</param>
        /// <param name="value">The value.</param>
        /// <param name="lastValue">The last value.</param>
        protected DataPointTemplateBase(IEntityParser serializer, string entityName, bool enabled, bool visible, string logicalName, IOperationFlags operationFlags, string value, string lastValue)
            : base(null)
        {
            this.serializer = serializer;
            EntityName = entityName;
            Enabled = enabled;
            Visible = visible;
            LogicalName = logicalName;
            OperationFlags = operationFlags;
            Value = value;
            LastValue = lastValue;
            // Starts with an empty collection so enumerating it never meets null; the private
            // setter means only this class can replace it.
            ForeignUrnAssociationCollection = new QualifiedName[0]; // init default in constructor.
            // Created once and exposed read-only; callers change its content, never the instance.
            ListenerGroupAddressCollection = new DeferredEventingObservableCollection<GroupAddress>();
        }

        #region properties

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DataPointTemplateBase"/> is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DataPointTemplateBase"/> is visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if visible; otherwise, <c>false</c>.
        /// </value>
        public bool Visible { get; set; }

        /// <summary>
        /// Gets or sets the URN.
        /// </summary>
        /// <value>
        /// The URN.
        /// </value>
        public string Urn { get; set; }

        /// <summary>
        /// Gets or sets the value type urn.
        /// </summary>
        /// <value>
        /// The value type urn.
        /// </value>
        public string ValueTypeUrn { get; set; }

        /// <summary>
        /// Gets or sets the value subtype urn.
        /// </summary>
        /// <value>
        /// The value subtype urn.
        /// </value>
        public string ValueSubtypeUrn { get; set; }

        /// <summary>
        /// Gets or sets the operation flags.
        /// </summary>
        /// <value>
        /// The operation flags.
        /// </value>
        public IOperationFlags OperationFlags { get; set; }

        /// <summary>
        /// Gets or sets the event always.
        /// </summary>
        /// <value>
        /// The event always.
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
        /// Gets or sets the _value.
        /// </summary>
        /// <value>
        /// The _value.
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
        /// Gets or sets the _min value.
        /// </summary>
        /// <value>
        /// The _min value.
        /// </value>
        public object Min { get; set; }

        /// <summary>
        /// Gets or sets the _max value.
        /// </summary>
        /// <value>
        /// The _max value.
        /// </value>
        public object Max { get; set; }

        /// <summary>
        /// Gets or sets the size in bit.
        /// </summary>
        /// <value>
        /// The size in bit.
        /// </value>
        public int SizeInBit { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        public string Unit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [save value].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [save value]; otherwise, <c>false</c>.
        /// </value>
        public bool SaveValue { get; set; }

        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        /// <value>
        /// The resolution.
        /// </value>
        public string Resolution { get; set; }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>
        /// The format.
        /// </value>
        public string Format { get; set; }

        /// <summary>
        /// Gets or sets the max length.
        /// </summary>
        /// <value>The max length.</value>
        public int MaxLen { get; set; }

        /// <summary>
        /// Gets or sets the default value init.
        /// </summary>
        /// <value>The default value init.</value>
        public string DefaultValueInit { get; set; }

        /// <summary>
        /// Gets or sets the name of the logical.
        /// </summary>
        /// <value>
        /// The name of the logical.
        /// </value>
        public string LogicalName { get; set; }

        /// <summary>
        /// Gets the addressing scheme prefix.
        /// </summary>
        /// <value>
        /// The addressing scheme prefix.
        /// </value>
        public string AddressingSchemePrefix => EntityAddressingSchemeConstants.UndefinedPrefix;

        /// <summary>
        /// Gets a pre separator group.
        /// </summary>
        /// <value>
        /// The pre separator group.
        /// </value>
        public AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.Separator1;

        /// <summary>
        /// Validator function to validate the data of this DataPoint
        /// </summary>
        public Func<object, CultureInfo, string> Validate { get; private set; }

        /// <summary>
        /// Converter function to convert the data of this DataPoint to the appropriate type
        /// </summary>
        public Func<object, CultureInfo, object> Converter { get; private set; }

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
        /// Gets the listener group address collection.
        /// </summary>
        /// <value>
        /// The listener group address collection.
        /// </value>
        public IDeferredEventingObservableCollection<GroupAddress> ListenerGroupAddressCollection { get; }

        /// <summary>
        /// Gets or sets the data type knx.
        /// </summary>
        /// <value>
        /// The data type knx.
        /// </value>
        public string DataTypeKnx { get; set; }

        /// <summary>
        /// Gets or sets the data type knx string.
        /// </summary>
        /// <value>
        /// The data type knx string.
        /// </value>
        public string DataTypeKnxString { get; set; }

        #endregion


        /// <summary>
        /// Foreign urn associations, e.g. selected group address for analog values, button pairing for binary outputs, notifications for alarms.
        /// </summary>
        public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; private set; }

        /// <summary>
        /// Sets the foreign urn. for commissioning only.
        /// </summary>
        /// <param name="urn">The urn.</param>
        /// <exception cref="System.NotImplementedException">for commissioning only. this method is implemented for DatapointviewModels only</exception>
        public void SetForeignUrn(string urn)
        {
            throw new NotImplementedException("for commissioning only. this method is implemented for DatapointviewModels only");
        }

        #region IServiceObject

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns>System.Xml.Linq.XNode.</returns>
        public System.Xml.Linq.XNode Serialize()
        {
            return serializer.Serialize(this);
        }

        #endregion
    }
}
