using System;
using System.Windows;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    /// <summary>
    /// Class form of DependencyPropertyChangedEventArgs, which is a struct outside the EventArgs
    /// hierarchy. This form can be passed through WeakEventManager.DeliverEvent.
    /// </summary>
    public class DependencyPropertyChangedExtendedEventArgs : EventArgs
    {
        public DependencyPropertyChangedExtendedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            this.Property = property;
            this.NewValue = newValue;
            this.OldValue = oldValue;
        }

        #region Properties

        /// <summary>
        /// Gets the DependencyPropertyChangedEventArgs NewValue Property value.
        /// </summary>
        /// <value>
        /// The new value.
        /// </value>
        public object NewValue { get; private set; }

        /// <summary>
        /// Gets the DependencyPropertyChangedEventArgs OldValue Property value.
        /// </summary>
        /// <value>The old value.</value>
        public object OldValue { get; private set; }

        /// <summary>
        /// Gets the DependencyPropertyChangedEventArgs Property Property value.
        /// </summary>
        /// <value>The property.</value>
        public DependencyProperty Property { get; private set; }

        #endregion
    }
}
