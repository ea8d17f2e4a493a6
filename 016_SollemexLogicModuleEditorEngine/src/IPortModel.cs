namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using global::LogicModule.Engine.Core;
    using global::LogicModule.ObjectModel.TypeSystem;

    /// <summary>
    /// This interface stores the metadata of the <see cref="Port"/> model.
    /// <seealso cref="Port"/>
    /// </summary>
    public interface IPortModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when the value has been set.
        /// </summary>
        event EventHandler ValueSet;

        /// <summary>
        /// Gets or sets a value indicating whether [input is connected].
        /// </summary>
        [SuppressMessage("Design", "CA1044:Properties should not be write only", Justification = "Required for UI.")]
        [SuppressMessage("Design", "CA1716:Identifiers should not match keywords", Justification = "An input is an input and we call it so.")]
        bool IsInput { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this port is connected.
        /// </summary>
        bool IsConnected { get; set; }

        /// <summary>
        /// Gets or sets the effective port type of this port.
        /// </summary>
        IPortType EffectivePortType { get; set; }

        /// <summary>
        /// Gets or sets the minimal port type of the port for this instance.
        /// </summary>
        IPortType MinimalPortType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether visible, returns always:
        /// Not Title Parameter and (IsInput or DefaultShown)
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Gets a value which stores the metadata. 
        /// </summary>
        IDictionary<string, object> Metadata { get; }

        /// <summary>
        /// Gets or sets the same type ports. This includes this port.
        /// If this property has less than two ports the other properties are invalid.
        /// </summary>
        [SuppressMessage("Design", "CA1002:Do not expose generic lists", Justification = "Indexing is part of the requirement.")]
        IList<IPortModel> SameTypePorts { get; set; }

        /// <summary>
        /// Gets or sets the instance of the port type. Never returns null.
        /// </summary>
        IPortType PortTypeInstance { get; set; }

        /// <summary>
        /// Gets or sets the value of this port. This must not be null.
        /// </summary>
        /// <remarks>
        /// When setting the value, Validate should be called and the result gets set to this value.
        /// </remarks>
        object Value { get; set; }

        /// <summary>
        /// Gets the member ports if this is a struct port. Otherwise it's null.
        /// </summary>
        [SuppressMessage("Design", "CA1002:Do not expose generic lists", Justification = "Indexing is part of the requirement.")]
        IList<IPortModel> Members { get; }

        /// <summary>
        /// Gets or sets the source entity.
        /// </summary>
        IServiceObject SourceEntity { get; set; }

        /// <summary>
        /// Gets or sets the type of the source entity.
        /// </summary>
        string SourceEntityType { get; set; }

        /// <summary>
        /// Gets the port name.
        /// </summary>
        new string Name { get; set; }

        /// <summary>
        /// Gets the port type name.
        /// </summary>
        new string PortTypeName { get; set; }

        /// <summary>
        /// Gets the input output mode of the port.
        /// </summary>
        [SuppressMessage("Design", "CA1044:Properties should not be write only", Justification = "Required for UI.")]
        [SuppressMessage("Design", "CA1716:Identifiers should not match keywords", Justification = "An output is an output and we call it so.")]
        new PortType InputOrOutput { get; set; }

        /// <summary>
        /// Gets a value indicating whether the port's default is an input.
        /// </summary>
        new bool IsInputAsDefault { get; set; }

        /// <summary>
        /// Gets a value indicating whether the port's default is shown.
        /// </summary>
        new bool IsDefaultShown { get; set; }

        /// <summary>
        /// Gets the ports whose types are dynamically defined based on this port's type.
        /// </summary>
        [SuppressMessage("Design", "CA1002:Do not expose generic lists", Justification = "In loops.")]
        new IList<string> SameTypes { get; }

        /// <summary>
        /// Gets a value indicating whether the port is required.
        /// </summary>
        new bool IsRequired { get; set; }

        /// <summary>
        /// Gets a value indicating whether the port is for title parameter.
        /// </summary>
        new bool IsTitleParameter { get; set; }

        /// <summary>
        /// Gets the display order of the port.
        /// </summary>
        new int DisplayOrder { get; set; }

        /// <summary>
        /// Gets the initializing and calculation order of ports with the same order. 
        /// They are initialized in this order, also calculated.
        /// </summary>
        new int InitOrder { get; set; }

        /// <summary>
        /// The get localized name.
        /// </summary>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <returns>
        /// The localized name.
        /// </returns>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "InternalsVisibleTo Tests")]
        string GetLocalizedName(string language);

        /// <summary>
        /// The phrase key.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <param name="text">The text.</param>
        /// <returns>The translated text.</returns>
        [SuppressMessage("Implementation", "CA1062:Primary type should not be owned by other assembly", Justification = "Required by the interface.")]
        string Localize(string language, string text);

        /// <summary>
        /// The validate.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The value.
        /// </returns>
        object Validate(object value);

        /// <summary>
        /// Change the value from configuration proxy without changing the configuration.
        /// </summary>
        /// <param name="value">The new value.</param>
        void UpdateValueFromProxy(object value);

        /// <summary>
        /// Sets new metadata.
        /// </summary>
        /// <param name="port">The new definition.</param>
        /// <param name="newValueObject">The new value object.</param>
        void UpdateMetadata(Port port, IValueObject newValueObject);
    }
}
