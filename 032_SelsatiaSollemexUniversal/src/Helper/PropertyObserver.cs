using System;
using System.ComponentModel;
using System.Windows;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// Observes one named property of one INotifyPropertyChanged source through a weak event
    /// manager, so the source does not keep the observer alive. The callback receives the source
    /// cast to T.
    /// </summary>
    public class PropertyObserver<T> : IWeakPropertyChangeHandler, IWeakEventListener, IDisposable
        where T : class
    {
        private Action<T> action;
        private readonly INotifyPropertyChanged propertyChanged;

        private readonly string propertyName;
        private readonly IWeakPropertyChangedEventManagerProvider weakPropertyManager;

        public PropertyObserver(INotifyPropertyChanged propertyChanged, string propertyName, Action<T> action,
                                IWeakPropertyChangedEventManagerProvider weakPropertyManager)
        {
            this.propertyChanged = propertyChanged;
            this.action = action;
            this.weakPropertyManager = weakPropertyManager;
            this.propertyName = propertyName;

            // Subscribes in the constructor, so every instance listens from creation until Dispose
            // removes the same source, listener and property name.
            weakPropertyManager.AddListener(propertyChanged, this, propertyName);
        }

        #region IWeakEventListener members

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            HandlePropertyChangedEvent(e as PropertyChangedEventArgs);

            // Reports every delivered event as handled to the weak event manager, whether or not
            // the property name matched.
            return true;
        }

        #endregion

        /// <summary>
        ///     Compare the underlying source of the PropertyObserver with the provided object
        /// </summary>
        /// <param name="obj">A non-null INotifyPropertyChanged</param>
        /// <returns>true of obj is the same as the underlying one</returns>
        public bool PublisherEquals(INotifyPropertyChanged obj)
        {
            // Defers to the source's own Equals, so an override on the source type decides the
            // result.
            return propertyChanged.Equals(obj);
        }

        #region ** IDisposable

        /// <summary>
        ///     Cleanup the weak event listener manager
        /// </summary>
        /// <remarks>
        ///     You should have registered the current instance to an <see cref="IWeakEventListenerHost" /> in order not to Dispose it.
        ///     Or declare the PropertyObserver in a using statement
        /// </remarks>
        public void Dispose()
        {
            // Removal must use the same source, listener and property name that were passed to
            // AddListener, or the manager finds no entry to remove.
            weakPropertyManager.RemoveListener(propertyChanged, this, propertyName);
        }

        #endregion

        #region ** Observer methods

        /// <summary>
        ///     Register an observer in a PropertyWeakEventListenerHost in order to prevent its disposal
        /// </summary>
        /// <param name="weakEventListenerHost">The object that will hold responsability and lifetime of the current instance</param>
        /// <returns>The current instance</returns>
        /// <remarks>
        ///     By registering the current instance with a weakEventListenerHost, you make it an escort in charge of
        ///     disposing the observer when its own Dispose method is called.
        ///     PropertyObserver is IDisposable and IWeakEventListener. We use the dispose mechanism to clean the weak event
        ///     manager listeners,
        ///     and not to dispose the observer more than once.
        ///     When the container of the PropertyWeakEventListenerHost is garbage collected, the weakEventListenerHost
        ///     automatically dispose the observer through its own Dispose method.
        /// </remarks>
        public PropertyObserver<T> Register(IWeakEventListenerHost weakEventListenerHost)
        {
            // A null host is ignored, and the caller stays responsible for disposing the observer.
            if (weakEventListenerHost != null)
            {
                weakEventListenerHost.WeakEventListenerCollection.Add(this);
            }

            return this;
        }

        /// <summary>
        ///     Sets the action to be run when the observed property is changed
        /// </summary>
        /// <param name="onChange">The action, given the observed object</param>
        /// <returns>The current instance</returns>
        public PropertyObserver<T> OnChangeDo(Action<T> onChange)
        {
            action = onChange;
            return this;
        }

        #endregion

        private void HandlePropertyChangedEvent(PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only the configured property name runs the action. Other names raised by the same
            // source are passed over.
            if (propertyChangedEventArgs.PropertyName == propertyName)
            {
                // The source is cast with "as", so the action receives null when the source is not
                // a T.
                action?.Invoke(propertyChanged as T);
            }
        }
    }
}
