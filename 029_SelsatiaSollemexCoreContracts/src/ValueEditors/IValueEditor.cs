using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.ValueEditors
{
    /// <summary>
    /// Class which describes a property value editor.
    /// </summary>
    public interface IValueEditor : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the shorttext which describes the value editor.
        /// </summary>
        string ValueAsShortText { get; }

        /// <summary>
        /// Gets the long description which describes the value editor.
        /// </summary>
        string ValueAsLongText { get; }

        /// <summary>
        /// Sets the value from model.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        void SetValueFromModel(object newValue);
    }
}
