/*
 * Wraps a logic port definition for the editor: it copies the definition's settings into the base
 * Port, derives UI state such as input and visibility, and exposes the port's value through an
 * IValueObject while raising property change notifications. The value object holds the actual
 * value; writes go through SetValue, and the value object's ValueSet event comes back through
 * OnValueObjectSet to announce Value changes. The port type is resolved by name through the
 * getPortType delegate, and assigning PortTypeInstance rebuilds Members, one child PortModel per
 * field when the type is a struct. UpdateMetadata lets an existing model take a new definition and
 * value object without being recreated.
 */
namespace Sollemex.LogicModule.Editor.Engine
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Universal.Mvvm;
    using global::LogicModule.Engine.Core;
    using global::LogicModule.ObjectModel.TypeSystem;
    using Prism.Mvvm;

    /// <summary>
    /// A editor port model.
    /// </summary>
    [Serializable]
    public class PortModel : Port, IPortModel
    {
        /// <summary>
        /// The localize.
        /// </summary>
        private readonly Func<string, string, string> localize;

        /// <summary>
        /// The get port type.
        /// </summary>
        private readonly Func<string, IPortType> getPortType;

        /// <summary>
        /// The value object.
        /// </summary>
        private IValueObject valueObject;

        /// <summary>
        /// The suppress set value.
        /// </summary>
        private bool suppressSetValue;

        /// <summary>
        /// The is input.
        /// </summary>
        private bool isInput;

        /// <summary>
        /// The is visible.
        /// </summary>
        private bool isVisible;

        /// <summary>
        /// The is connected.
        /// </summary>
        private bool isConnected;

        /// <summary>
        /// The port type instance.
        /// </summary>
        private IPortType portTypeInstance;

        /// <summary>
        /// The effective port type.
        /// </summary>
        private IPortType effectivePortType;

        /// <summary>
        /// The source entity.
        /// </summary>
        private IServiceObject sourceEntity;

        /// <summary>
        /// The minimal port type.
        /// </summary>
        private IPortType minimalPortType;

        /// <summary>
        /// Initializes a new instance of the <see cref="PortModel"/> class.
        /// </summary>
        /// <param name="port">
        /// The port.
        /// </param>
        /// <param name="valueObject">
        /// The value object.
        /// </param>
        /// <param name="localize">
        /// The text localize.
        /// </param>
        /// <param name="getPortType">
        /// The get Port Type.
        /// </param>
        public PortModel(Port port, IValueObject valueObject, Func<string, string, string> localize, Func<string, IPortType> getPortType)
        {
            if (valueObject == null)
            {
                throw new ArgumentNullException(nameof(valueObject));
            }

            if (getPortType == null)
            {
                throw new ArgumentNullException(nameof(getPortType));
            }

            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            this.InputOrOutput = port.InputOrOutput;
            this.DisplayOrder = port.DisplayOrder;
            this.InitOrder = port.InitOrder;
            this.IsRequired = port.IsRequired;
            this.IsTitleParameter = port.IsTitleParameter;
            this.PortTypeName = port.PortTypeName;
            this.IsInputAsDefault = port.IsInputAsDefault;
            this.IsDefaultShown = port.IsDefaultShown;
            this.Name = port.Name;
            // A port starts as an input only when it is declared an Input and is either input by
            // default or required; for example an Input port with IsInputAsDefault false and
            // IsRequired true starts with isInput true.
            this.isInput = port.InputOrOutput == PortType.Input && (port.IsInputAsDefault || port.IsRequired);
            // Visible when it is an input or shown by default, but a title parameter starts hidden
            // even when isInput is true.
            this.isVisible = (this.isInput || port.IsDefaultShown) && !this.IsTitleParameter;
            this.Metadata = valueObject.Metadata;

            this.localize = localize;
            this.getPortType = getPortType;

            this.SameTypePorts = new List<IPortModel>();

            this.valueObject = valueObject;
            // Subscribing here makes changes made on the value object itself surface as Value
            // property notifications; UpdateMetadata moves this subscription when the value object
            // is swapped.
            this.valueObject.ValueSet += this.OnValueObjectSet;

            // valueObject must already be set, because the PortTypeInstance setter calls
            // CreateStructFields, which casts it to StructValueObject for struct types. If
            // getPortType returns null the setter returns early since the field is still null,
            // which is why EffectivePortType is assigned explicitly on the next line.
            this.PortTypeInstance = this.getPortType(this.PortTypeName);
            this.EffectivePortType = this.PortTypeInstance;

            // Output ports keep a null MinimalPortType; every other mode starts with the declared
            // type as its minimum.
            if (this.InputOrOutput != PortType.Output)
            {
                this.MinimalPortType = this.PortTypeInstance;
            }
        }

        /// <inheritdoc />
        public event EventHandler ValueSet;


        /// <inheritdoc />
        public bool IsInput
        {
            get { return this.isInput; }

            set
            {
                // Only ports declared as Input can toggle; for outputs the setter does nothing.
                // Turning input on also forces the port visible, pairing with IsVisible, which
                // clears input when the port is hidden.
                if (this.isInput != value && this.InputOrOutput == PortType.Input)
                {
                    this.isInput = value;
                    this.OnPropertyChanged(nameof(IsInput));
                    if (this.isInput && !this.isVisible)
                    {
                        this.isVisible = true;
                        this.OnPropertyChanged(nameof(IsVisible));
                    }
                }
            }
        }

        /// <inheritdoc />
        public bool IsConnected
        {
            get { return this.isConnected; }

            set
            {
                // Raises PropertyChanged even when the value is unchanged, unlike IsInput and
                // IsVisible.
                this.isConnected = value;
                this.OnPropertyChanged(nameof(IsConnected));
            }
        }

        /// <inheritdoc />
        public IPortType EffectivePortType
        {
            get { return this.effectivePortType; }

            set
            {
                this.effectivePortType = value;
                this.OnPropertyChanged(nameof(EffectivePortType));
            }
        }

        /// <inheritdoc />
        public IPortType MinimalPortType
        {
            get { return this.minimalPortType; }

            set
            {
                this.minimalPortType = value;
                this.OnPropertyChanged(nameof(MinimalPortType));
            }
        }

        /// <inheritdoc />
        public bool IsVisible
        {
            get { return this.isVisible; }

            set
            {
                // Hiding a port that is an input also clears isInput, so through these setters a
                // hidden port is not left as an input; showing it again does not turn input back
                // on.
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    this.OnPropertyChanged(nameof(IsVisible));

                    if (!this.isVisible && this.isInput)
                    {
                        this.isInput = false;
                        this.OnPropertyChanged(nameof(IsInput));
                    }
                }
            }
        }

        /// <inheritdoc />
        public IDictionary<string, object> Metadata { get; private set; }

        /// <inheritdoc />
        public IList<IPortModel> SameTypePorts { get; set; }

        /// <inheritdoc />
        public IPortType PortTypeInstance
        {
            get
            {
                return this.portTypeInstance;
            }

            set
            {
                // Reference equality guard: assigning the same instance raises nothing and keeps
                // the existing Members.
                if (this.portTypeInstance == value)
                {
                    return;
                }

                this.portTypeInstance = value;
                // Members is rebuilt before EffectivePortType and the PortTypeInstance
                // notification, so listeners to either already see the child ports for the new
                // type.
                this.CreateStructFields();

                this.EffectivePortType = value;
                this.OnPropertyChanged(nameof(PortTypeInstance));
            }
        }

        /// <inheritdoc />
        public object Value
        {
            get
            {
                return this.valueObject.Value;
            }

            set
            {
                // ValueSet is raised after SetValue even when the re-entry guard skipped the
                // write; the PropertyChanged for Value comes separately from OnValueObjectSet.
                SetValue(value);
                this.ValueSet?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <inheritdoc />
        public IList<IPortModel> Members { get; private set; }

        /// <inheritdoc />
        public IServiceObject SourceEntity
        {
            get
            {
                return this.sourceEntity;
            }

            set
            {
                this.SetProperty(ref this.sourceEntity, value, this.OnPropertyChanged);
            }
        }

        /// <inheritdoc />
        public string SourceEntityType { get; set; }

        /// <inheritdoc />
        public string GetLocalizedName(string language)
        {
            // The localize delegate takes the language first and the text second.
            string text = this.localize(language, this.Name);
            return text;
        }

        /// <inheritdoc />
        public string Localize(string language, string text)
        {
            return this.localize(language, text);
        }

        /// <inheritdoc />
        public object Validate(object value)
        {
            // Delegates to the value object's own validation and leaves assigning the result to
            // the caller.
            return this.valueObject.Validate(value);
        }

        /// <inheritdoc />
        public void UpdateMetadata(Port port, IValueObject newValueObject)
        {
            if (port == null)
            {
                throw new ArgumentNullException(nameof(port));
            }

            if (newValueObject == null)
            {
                throw new ArgumentNullException(nameof(newValueObject));
            }

            // The old value object is unsubscribed before being replaced so its later changes no
            // longer raise notifications on this port; Value is announced because it now reads
            // from a different object.
            if (this.valueObject != newValueObject)
            {
                this.valueObject.ValueSet -= this.OnValueObjectSet;

                this.valueObject = newValueObject;
                this.OnPropertyChanged(() => Value);

                this.valueObject.ValueSet += this.OnValueObjectSet;
            }

            // Because this follows the swap, a new port type rebuilds struct Members from the new
            // valueObject's fields.
            if (this.PortTypeName != port.PortTypeName)
            {
                this.PortTypeName = port.PortTypeName;
                this.PortTypeInstance = this.getPortType(port.PortTypeName);
            }

            // The third test can index the new dictionary only because it runs after both key
            // checks have shown identical key sets. Example: old {A:1} against new {A:2} passes
            // both key checks and fails on the value, so Metadata is replaced and announced.
            if ((this.Metadata.Any(item => !this.valueObject.Metadata.ContainsKey(item.Key))) ||
                (this.valueObject.Metadata.Any(item => !this.Metadata.ContainsKey(item.Key))) ||
                (this.Metadata.Any(item => !object.Equals(item.Value, this.valueObject.Metadata[item.Key]))))
            {
                this.Metadata = this.valueObject.Metadata;
                this.OnPropertyChanged(() => this.Metadata);
            }
        }

        /// <inheritdoc />
        public void UpdateValueFromProxy(object value)
        {
            // Proxy updates skip equal values and, unlike the Value setter, raise no ValueSet
            // event; listeners only see PropertyChanged from OnValueObjectSet.
            if (this.valueObject.ValueEquals(value))
            {
                return;
            }

            this.SetValue(value);
        }

        /// <summary>
        /// The on property changed.
        /// </summary>
        /// <param name="propertyExpression">The property expression.</param>
        /// <typeparam name="T"> The type of the expression.</typeparam>
        internal void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            // Turns an expression such as () => Value into the name "Value" through Prism's
            // PropertySupport, then reuses the string-based notifier.
            string memberName = PropertySupport.ExtractPropertyName(propertyExpression);
            this.OnPropertyChanged(memberName);
        }

        /// <summary>
        /// Sets the new value.
        /// </summary>
        private void SetValue(object newValue)
        {
            // Guards against re-entry. If setting the value object leads back here, for example
            // through a ValueSet handler, the inner call is skipped instead of recursing. The
            // flag is cleared even when the setter throws.
            if (!this.suppressSetValue)
            {
                this.suppressSetValue = true;
                try
                {
                    this.valueObject.Value = newValue;
                }
                finally
                {
                    this.suppressSetValue = false;
                }
            }
        }

        /// <summary>
        /// Called when [value set].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="valueChangedEventArgs">The value changed event arguments.</param>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", Justification = "It's stupid, but dynamic comparison sometimes fails de-navicifing the exception...")]
        [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Required by the interface.")]
        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Required by the interface.")]
        private void OnValueObjectSet(object sender, ValueChangedEventArgs valueChangedEventArgs)
        {
            // Compares the current value with the event's OldValue, so a write that leaves the
            // value equal raises no notification.
            if (!this.valueObject.ValueEquals(valueChangedEventArgs.OldValue))
            {
                this.OnPropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// The create struct fields.
        /// </summary>
        /// <exception cref="NullReferenceException">
        /// Throw if some object is null.
        /// </exception>
        private void CreateStructFields()
        {
            // Any type that is not a struct, null included, sets Members to null.
            var structPortType = this.PortTypeInstance as StructPortType;
            if (structPortType == null)
            {
                this.Members = null;
                return;
            }

            // Sized to the struct's member count; an array behind IList has a fixed size, so
            // entries can be replaced but not added or removed.
            this.Members = new PortModel[structPortType.Members.Count];

            var index = 0;
            // The cast expects a struct port type to come with a StructValueObject, whose Members
            // are looked up by field name below.
            var valueObjects = ((StructValueObject)this.valueObject).Members;
            foreach (var member in structPortType.Members)
            {
                var portType = member.Value;
                var name = member.Key;
                // Each child gets a minimal Port with only name and type name, so its other
                // settings stay at Port defaults, and it shares the parent's localize and
                // getPortType delegates. For a struct with fields X and Y, Members holds two
                // PortModels named X and Y.
                var port = new Port
                {
                    Name = name,
                    PortTypeName = portType.Name
                };

                this.Members[index++] = new PortModel(port, valueObjects[name], this.localize, this.getPortType);
            }
        }

        #region IPortModel Members

        /// <summary>
        /// IPortModel redeclares these members with new, so each explicit implementation forwards
        /// to the matching Port member and both access paths share the same storage.
        /// </summary>
        string IPortModel.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        string IPortModel.PortTypeName
        {
            get { return base.PortTypeName; }
            set { base.PortTypeName = value; }
        }

        PortType IPortModel.InputOrOutput
        {
            get { return base.InputOrOutput; }
            set { base.InputOrOutput = value; }
        }

        bool IPortModel.IsInputAsDefault
        {
            get { return base.IsInputAsDefault; }
            set { base.IsInputAsDefault = value; }
        }

        bool IPortModel.IsDefaultShown
        {
            get { return base.IsDefaultShown; }
            set { base.IsDefaultShown = value; }
        }

        IList<string> IPortModel.SameTypes
        {
            get { return base.SameTypes; }
        }

        bool IPortModel.IsRequired
        {
            get { return base.IsRequired; }
            set { base.IsRequired = value; }
        }

        bool IPortModel.IsTitleParameter
        {
            get { return base.IsTitleParameter; }
            set { base.IsTitleParameter = value; }
        }

        int IPortModel.DisplayOrder
        {
            get { return base.DisplayOrder; }
            set { base.DisplayOrder = value; }
        }

        int IPortModel.InitOrder
        {
            get { return base.InitOrder; }
            set { base.InitOrder = value; }
        }
        #endregion
    }
}
