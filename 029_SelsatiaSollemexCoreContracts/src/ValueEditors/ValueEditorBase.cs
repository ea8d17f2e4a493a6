using System;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Contracts.ValueEditors
{
    /// <summary>
    /// Shared base for value editors: holds the delegates that read and write the model value, plus
    /// text for places with little or no room for an editor.
    /// </summary>
    public abstract class ValueEditorBase : NotifyBindableBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValueEditorBase"/> class.
        /// </summary>
        /// <param name="setValueFunction">The function that is called to set the control's value to the model.</param>
        protected ValueEditorBase(Type dotNetType, Func<object> getValueFunction, Action<object> setValueFunction)
        {
            // Both delegates are required because derived editors call them straight away from
            // their constructors.
            if (getValueFunction == null)
            {
                throw new ArgumentNullException(nameof(getValueFunction));
            }

            if (setValueFunction == null)
            {
                throw new ArgumentNullException(nameof(setValueFunction));
            }

            this.GetValueFunction = getValueFunction;
            this.SetValueFunction = setValueFunction;
            // DotNetType is not checked and may be null.
            DotNetType = dotNetType;
        }

        /// <summary>
        /// Type, the Value-Property is of.
        /// </summary>
        public Type DotNetType { get; set; }

        /// <summary>
        /// Text, if no editor can be instantiated
        /// </summary>
        public string ValueAsLongText
        {
            get => Get<string>(nameof(ValueAsLongText));
            protected set => Set(value, nameof(ValueAsLongText));
        }

        /// <summary>
        /// Text, if no spacezs are available
        /// </summary>
        public string ValueAsShortText
        {
            get => Get<string>(nameof(ValueAsShortText));
            protected set => Set(value, nameof(ValueAsShortText));
        }

        protected Func<object> GetValueFunction { get; private set; }

        protected Action<object> SetValueFunction { get; private set; }
    }
}
