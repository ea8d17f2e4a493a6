using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a channel datapoint.
    /// </summary>
    public interface IPackageDataPointModel : IPackageModelBase
    {
        /// <summary>
        /// Gets the OBVOBEX hint.
        /// </summary>
        /// <value>
        /// The OBVOBEX hint.
        /// </value>
        ObvobexHintEnum? ObvobexHint { get; }

        /// <summary>
        /// Gets the cached value timeout.
        /// </summary>
        /// <value>
        /// The cached value timeout.
        /// </value>
        int CachedValueTimeout { get; }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        string DefaultValue { get; }

        /// <summary>
        /// Gets the default value on initial load.
        /// </summary>
        /// <value>
        /// The default value on initial load.
        /// </value>
        string DefaultValueInit { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; }

        /// <summary>
        /// Gets the eventing.
        /// </summary>
        /// <value>
        /// if set to <c>true</c> [event always].
        /// </value>
        bool EventAlways { get; }

        /// <summary>
        /// Gets a value indicating whether eventing is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if eventing is enabled; otherwise, <c>false</c>.
        /// </value>
        bool Eventing { get; }

        /// <summary>
        /// Gets a value indicating whether datapoint is readable.
        /// </summary>
        /// <value>
        /// <c>true</c> if readable; otherwise, <c>false</c>.
        /// </value>
        bool Read { get; }

        /// <summary>
        /// Gets the value event property.
        /// </summary>
        /// <value>
        /// always, ifValueChanges
        /// </value>
        string ValueEvent { get; }

        /// <summary>
        /// Gets the subtype.
        /// </summary>
        /// <value>
        /// The subtype.
        /// </value>
        ISubtypeDefinition Subtype { get; }

        /// <summary>
        /// Gets the datapoint value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        IValueDefinition Value { get; }

        /// <summary>
        /// Gets a value indicating whether datapoint is writable.
        /// </summary>
        /// <value>
        /// <c>true</c> if writable; otherwise, <c>false</c>.
        /// </value>
        bool Write { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        bool Enabled { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        bool Visible { get; }

        /// <summary>
        /// Gets+Sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        int Index { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is mandatory.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is mandatory; otherwise, <c>false</c>.
        /// </value>
        bool Mandatory { get; }

        /// <summary>
        /// Gets+Sets the object identifier.
        /// </summary>
        /// <value>
        /// The object identifier.
        /// </value>
        int ObjectId { get; set; }
    }
}
