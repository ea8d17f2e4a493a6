/*
 * An attached bool stops KeyDown events from travelling further up the element tree. Any change of
 * the property registers one shared listener for the element's KeyDown through a weak event
 * manager. On each key press, the listener sets Handled to the element's current property value,
 * so true stops the event and false leaves it running.
 */
using System.Windows;

namespace Selsatia.Sollemex.Interactivity.Behaviors.Focus
{
    public static class KeyboardEventBubblingPreventBehavior
    {
        public static readonly DependencyProperty PreventKeyboardEventBubblingProperty =
            DependencyProperty.RegisterAttached("PreventKeyboardEventBubbling", typeof (bool),
                typeof (KeyboardEventBubblingPreventBehavior),
                new FrameworkPropertyMetadata(OnKeyboardEventBubblingChanged));

        /// <summary>
        /// One listener serves every element; it holds no per-element state and reads the property
        /// from the sender.
        /// </summary>
        private static readonly KeyboardEventListener Listener = new KeyboardEventListener();

        public static bool GetPreventKeyboardEventBubbling(DependencyObject obj)
        {
            return (bool) obj.GetValue(PreventKeyboardEventBubblingProperty);
        }

        public static void SetPreventKeyboardEventBubbling(DependencyObject obj, bool value)
        {
            obj.SetValue(PreventKeyboardEventBubblingProperty, value);
        }

        /// <summary>
        /// The listener is added whatever the new value is; false is honoured later because the
        /// handler reads the current value.
        /// </summary>
        private static void OnKeyboardEventBubblingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // listen for the UIElement.KeyDown event using an instance of our weak event manager implementation
            KeyDownEventManager.AddListener((UIElement)d, Listener);
        }

        private class KeyboardEventListener : IWeakEventListener
        {
            public bool ReceiveWeakEvent(System.Type managerType, object sender, System.EventArgs e)
            {
                // cancel the bubbled event to prevent it from being forwarded up the UIElement chain
                ((System.Windows.Input.KeyboardEventArgs) e).Handled = GetPreventKeyboardEventBubbling((DependencyObject) sender);
                // Returning true tells the weak event manager that the event was dealt with.
                return true;
            }
        }
    }

    internal class KeyDownEventManager : WeakEventManager
    {
        /// <summary>
        /// Looks up the manager registered for this type, and creates and registers it on first
        /// use.
        /// </summary>
        public static KeyDownEventManager CurrentManager
        {
            get
            {
                var managerType = typeof (KeyDownEventManager);
                var manager = GetCurrentManager(managerType) as KeyDownEventManager;

                // if there's no current manager, create one 
                // and set it as the current manager
                if (manager == null)
                {
                    manager = new KeyDownEventManager();
                    SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }

        public static void AddListener(UIElement source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(UIElement source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        /// <summary>
        /// The manager calls this when the first listener for a source is added, hooking one
        /// KeyDown handler that forwards to all listeners.
        /// </summary>
        protected override void StartListening(object source)
        {
            ((UIElement)source).KeyDown += DeliverEvent;
        }

        protected override void StopListening(object source)
        {
            ((UIElement)source).KeyDown -= DeliverEvent;
        }
    }
}
