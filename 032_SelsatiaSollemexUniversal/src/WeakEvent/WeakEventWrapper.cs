using System;
using System.Windows;

namespace Selsatia.Sollemex.Universal.WeakEvent
{
    /// <summary>
    /// Allows listeners to be weakly registered to events
    /// </summary>
    /// <typeparam name="TEventSource">The type declaring the event.</typeparam>
    public sealed class WeakEventWrapper<TEventSource>
    {
        /// <summary>
        /// The event source.
        /// </summary>
        readonly TEventSource source;

        /// <summary>
        /// Action to register the event handler delegate with the event on <see cref="source"/>.
        /// </summary>
        readonly Action<TEventSource, EventHandler> register;

        /// <summary>
        /// Action to unregister the event handler delegate with the event on <see cref="source"/>.
        /// </summary>
        readonly Action<TEventSource, EventHandler> unregister;

        /// <summary>
        /// The weak message listener.
        /// </summary>
        WeakReference wr;

        /// <summary>
        /// Initializes a new instance of the <see cref="WeakEventWrapper{TEventSource}"/> class. 
        /// </summary>
        /// <param name="source">Thew event source.</param>
        /// <param name="register">Action to register the event handler.</param>
        /// <param name="unregister">Action to unregister the event handler.</param>
        /// <param name="listener">The actual message listener.</param>
        public WeakEventWrapper(TEventSource source, Action<TEventSource,EventHandler> register, Action<TEventSource, EventHandler> unregister, IWeakEventListener listener)
        {
            this.source = source;
            this.register = register;
            this.unregister = unregister;

            // Only the listener is held weakly. The source keeps this wrapper alive through the
            // registered handler.
            this.wr = new WeakReference(listener);

            // Registration happens at once. The only way to unregister is the first event raised
            // after the listener has been collected.
            this.register(this.source, this.OnEvent);
        }

        /// <summary>
        /// Gets invoked by the registered event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" />.</param>
        void OnEvent(object sender, EventArgs e)
        {
            // if target is alive, call the listeners method and pass sender and eventargs arguments.
            if (this.wr.IsAlive)
            {
                // Target is copied to a local because the listener can be collected between
                // IsAlive and this read, and the null check covers that gap.
                var listener = (IWeakEventListener)this.wr.Target;
                if (listener != null)
                {
                    // The wrapper's own closed generic type is passed as the manager type.
                    listener.ReceiveWeakEvent(this.GetType(), sender, e);
                }
                else
                {
                    this.Deregister();
                }
            }
            else
            {
                // If weak reference target is not alive anything, unregister from the event source
                this.Deregister();
            }
        }

        /// <summary>
        /// Unregister the event and dereference the weak message listener instance.
        /// </summary>
        void Deregister()
        {
            // this.OnEvent creates a new delegate, but delegates with the same method and target
            // compare equal, so the registered handler is removed.
            this.unregister(this.source, this.OnEvent);
            this.wr = null;
        }
    }
}
