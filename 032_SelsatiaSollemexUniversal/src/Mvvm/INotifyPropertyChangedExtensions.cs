using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    /// <summary>
    /// Helpers that let any INotifyPropertyChanged type update a backing field and report the
    /// change through a caller-supplied callback instead of raising its own event.
    /// </summary>
    public static class INotifyPropertyChangedExtensions
    {
        /// <summary>
        /// Sets the property value and notifies listeners that a value has changed.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="sender">The object setting the property.</param>
        /// <param name="storage">Reference to a property with both getter and setter.</param>
        /// <param name="value">Desired value for the property.</param>
        /// <param name="handler">Callback invoked with the property name when the value changes.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.  
        /// This will default to the name of the calling member.</param>
        /// <returns>True if the value was changed, false if the existing value matched the 
        /// desired value.</returns>
        public static bool SetProperty<T>(
            this INotifyPropertyChanged sender,
            ref T storage,
            T value,
            Action<string> handler,
            [CallerMemberName] string propertyName = "")
        {
            // A null sender leaves storage untouched and reports no change, so the callback is
            // never invoked.
            if (sender == null)
            {
                return false;
            }

            // object.Equals handles nulls and boxes value types, so setting null over null or an
            // equal value counts as unchanged and raises nothing.
            if (object.Equals(storage, value))
            {
                // Value is unchanged
                return false;
            }

            // Storage is assigned before the callback runs, so listeners reading the property see
            // the new value.
            storage = value;

            // Raise event
            handler?.Invoke(propertyName);

            return true;
        }

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="sender">The object raising the notification.</param>
        /// <param name="propertyExpression">Expression indicating the property that changed.</param>
        /// <param name="handler">Callback invoked with the property name.</param>
        public static void RaisePropertyChanged<T>(
            this INotifyPropertyChanged sender,
            Expression<Func<T>> propertyExpression,
            Action<string> handler)
        {
            if (sender == null) { return; }
            if (handler == null) { return; }
            // The name comes from the expression, e.g. () => Title gives "Title", so renames stay
            // in step with the notification.
            string name = PropertySupport.ExtractPropertyName(propertyExpression);
            handler.Invoke(name);
        }
    }
}
