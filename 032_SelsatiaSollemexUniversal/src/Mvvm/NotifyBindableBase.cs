/*
 * Base for bindable objects that keep property values in a dictionary keyed by name instead of in
 * backing fields. Set stores a value and raises PropertyChanged only when the value differs; Get
 * reads it back. A BeginInit/EndInit bracket holds back those notifications so that each changed
 * property is announced once at the end. Dispose releases the weak listener collection and every
 * stored value that is IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Exceptions;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    public abstract class NotifyBindableBase : BindableBase, IWeakEventListenerHost
    {
        #region Fields

        /// <summary>
        /// True between BeginInit and EndInit; while it is set, Set records names in
        /// collectedProperties instead of raising events.
        /// </summary>
        private bool isInitialising;
        private readonly Dictionary<string, object> propertyValuesDic = new Dictionary<string, object>();
        private readonly object objectLock = new object();
        /// <summary>
        /// Names changed during initialisation, in order of first change, without duplicates.
        /// </summary>
        private readonly System.Collections.ObjectModel.Collection<string> collectedProperties = new System.Collections.ObjectModel.Collection<string>();

        #endregion

        protected NotifyBindableBase()
        {
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
        }

        #region Properties

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        #endregion

        #region Methods

        public void BeginInit()
        {
            this.isInitialising = true;
        }

        /// <summary>
        /// Throws unless BeginInit came first. The flag is cleared before raising, so handlers that
        /// call Set during these events raise their own notifications directly.
        /// </summary>
        public void EndInit()
        {
            if (!this.isInitialising)
            {
                throw new InvalidOperationException("call BeginInit before EndInit()");
            }

            this.isInitialising = false;

            foreach (var storedProperty in this.collectedProperties)
            {
                this.RaisePropertyChanged(storedProperty);
            }

            this.collectedProperties.Clear();
        }

        public virtual void Dispose()
        {
            this.WeakEventListenerCollection.DisposeItemsAndClear();
            // Stored values are disposed after the listeners and then dropped, so Get returns
            // default(T) afterwards.
            foreach (var disp in this.propertyValuesDic.Values.OfType<IDisposable>())
            {
                disp.Dispose();
            }
            this.propertyValuesDic.Clear();
        }

        protected void Set<T>(T value, [CallerMemberName] string member = "")
        {
            if (string.IsNullOrEmpty(member))
            {
                throw new ArgumentException("value does not fall within the expected range.", nameof(member));
            }

            lock (this.objectLock)
            {
                var oldValue = default(T);
                // A stored value of another type counts as default(T). With "x" stored,
                // Set<int>(0) sees an old value of 0, finds no change and keeps "x".
                if (this.propertyValuesDic.TryGetValue(member, out var value1) && value1 is T typedValue)
                {
                    oldValue = typedValue;
                }

                // A non-null value must differ by Equals to count as a change. Null counts only
                // over a non-null old value, so null over null stores nothing and raises nothing.
                if (value != null && !value.Equals(oldValue) || value == null && oldValue != null)
                {
                    if (this.propertyValuesDic.ContainsKey(member))
                    {
                        this.propertyValuesDic[member] = value;
                    }
                    else
                    {
                        this.propertyValuesDic.Add(member, value);
                    }

                    if (this.isInitialising)
                    {
                        if (!this.collectedProperties.Contains(member))
                        {
                            this.collectedProperties.Add(member);
                        }
                    }
                    else
                    {
                        this.RaisePropertyChanged(member);
                    }
                }
            }
        }
        /// <summary>
        /// Returns default(T) for a name never set or holding a value of another type.
        /// </summary>
        protected T Get<T>([CallerMemberName] string name = "")
        {
            if (this.propertyValuesDic.ContainsKey(name))
            {
                if (this.propertyValuesDic[name] is T)
                {
                    return (T)this.propertyValuesDic[name];
                }
            }

            return default(T);
        }

        protected Dictionary<string, object> GetStoredValues()
        {
            return new Dictionary<string, object>(this.propertyValuesDic);
        }

        #endregion
    }
}
