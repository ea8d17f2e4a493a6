using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Practices.Prism.ViewModel;

namespace Microsoft.Practices.Prism.Mvvm
{
    /// <summary>
    /// Implements the INotifyPropertyChanged interface and exposes a Set method for properties that notifies when their values changed.
    /// </summary>
    /// <remarks>
    /// Using this class as a base makes your class fit within the MVVM pattern.
    /// </remarks>
    public abstract class BindableBase : NotificationObject, ISupportInitialize
    {
        private readonly Dictionary<string, object> propertyValuesDic = new Dictionary<string, object>();

        private readonly object objectLock = new object();

        private bool isInitialising;

        private readonly Collection<string> collectedProperties = new Collection<string>();

        /// <summary>
        /// Between BeginInit and EndInit, Set collects property names instead of raising change
        /// notifications.
        /// </summary>
        public void BeginInit()
        {
            isInitialising = true;
        }

        /// <summary>
        /// Raises each collected property once, in first-change order, then clears the list.
        /// </summary>
        public void EndInit()
        {
            if (!isInitialising)
            {
                throw new InvalidOperationException("call BeginInit before EndInit()");
            }

            isInitialising = false;
            foreach (var propertyName in collectedProperties)
            {
                RaisePropertyChanged(propertyName);
            }
            collectedProperties.Clear();
        }

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="storage">Reference to a property with both getter and setter.</param>
        /// <param name="value">Desired value for the property.</param>
        /// <param name="propertyName">Name of the property used to notify listeners.  This
        /// value is optional and can be provided automatically when invoked from compilers
        /// that support <see cref="CallerMemberNameAttribute"/>.</param>
        /// <returns>True if the value was changed, false if the existing value matched the
        /// desired value.</returns>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Equal values raise nothing and return false.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);

            return true;
        }

        protected void Set<T>(T value, [CallerMemberName]string member = "")
        {
            if (string.IsNullOrEmpty(member))
            {
                throw new ArgumentException("value does not fall within the expected range.", "member");
            }

            // Only public properties of the runtime type are accepted, so Set called from another
            // member name throws.
            if (GetType().GetProperty(member) == null)
            {
                throw new InvalidOperationException("member not a public property");
            }

            lock (objectLock)
            {
                // A property never stored compares with default(T), so setting the default first
                // raises no notification.
                var oldValue = default(T);

                object oldValueAsObject;
                if (propertyValuesDic.TryGetValue(member, out oldValueAsObject))
                {
                    oldValue = (T)oldValueAsObject;
                }

                // Store and notify only on a real change; the lock covers the dictionary and the
                // collected names.
                if (!Equals(value, oldValue))
                {
                    if (propertyValuesDic.ContainsKey(member))
                    {
                        propertyValuesDic[member] = value;
                    }
                    else
                    {
                        propertyValuesDic.Add(member, value);
                    }

                    if (isInitialising)
                    {
                        // Each name is collected once, however often it changes during
                        // initialization.
                        if (!collectedProperties.Contains(member))
                        {
                            collectedProperties.Add(member);
                        }
                    }
                    else
                    {
                        RaisePropertyChanged(member);
                    }
                }
            }
        }

        protected T Get<T>([CallerMemberName]string name = "")
        {
            // Reads take no lock, unlike Set; an unset value returns default(T).
            if (propertyValuesDic.ContainsKey(name))
            {
                return (T)propertyValuesDic[name];
            }

            return default(T);
        }

        protected Dictionary<string, object> GetStoredValues()
        {
            // Returns a copy, so callers cannot alter the stored values.
            return new Dictionary<string, object>(propertyValuesDic);
        }
    }
}
