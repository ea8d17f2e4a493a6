/*
 * Routes DataContextChanged through WPF's weak event mechanism. Listeners register against a
 * DependencyObject through the static AddListener and RemoveListener. One shared manager hooks an
 * element's event only while that element has listeners. It hands each change to the listeners as
 * an EventArgs subclass, without the element keeping them alive. Only FrameworkElement sources get
 * hooked, so listeners on other DependencyObjects are accepted but never called.
 */
using System;
using System.Windows;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    public class DataContextChangedEventManager : WeakEventManager
    {
        private DataContextChangedEventManager()
        {
        }

        #region Properties

        /// <summary>
        /// Looks up the manager registered for this type, and creates and registers one on first
        /// use, so every call shares one instance.
        /// </summary>
        private static DataContextChangedEventManager CurrentManager
        {
            get
            {
                var managerType = typeof(DataContextChangedEventManager);

                var manager = (DataContextChangedEventManager)GetCurrentManager(managerType);
                if (manager == null)
                {
                    manager = new DataContextChangedEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }

        #endregion

        #region Methods

        public static void AddListener(DependencyObject source, IWeakEventListener listener)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (listener == null)
            {
                throw new ArgumentNullException("listener");
            }

            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(DependencyObject source, IWeakEventListener listener)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (listener == null)
            {
                throw new ArgumentNullException("listener");
            }

            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// WeakEventManager calls this when a source gets its first listener; StopListening is the
        /// matching unhook.
        /// </summary>
        protected override void StartListening(object source)
        {
            if (!(source is FrameworkElement element))
            {
                return;
            }

            element.DataContextChanged += this.OnDataContextChanged;
        }

        protected override void StopListening(object source)
        {
            if (!(source is FrameworkElement element))
            {
                return;
            }

            element.DataContextChanged -= this.OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            // DependencyPropertyChangedEventArgs is a struct and not an EventArgs, which
            // DeliverEvent requires, so its three values are copied into the class-based args.
            this.DeliverEvent(sender, new DependencyPropertyChangedExtendedEventArgs(args.Property, args.OldValue, args.NewValue));
        }

        #endregion
    }
}
