/*
 * Token returned by AddPropertyChangeHandler. Disposing it unregisters the handler for the same
 * property name it was added with. The token holds the source and the handler only weakly, so it
 * keeps neither alive.
 */
using System;
using System.ComponentModel;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    /// <summary>
    /// A disposable Weak Event container
    /// </summary>
    public sealed class WeakEventPropertyToken : IDisposable
    {
        private readonly WeakReference<INotifyPropertyChanged> source;
        private readonly WeakReference<EventHandler<PropertyChangedEventArgs>> handler;
        /// <summary>
        /// Null means the handler was registered for all properties; RemovePropertyChangeHandler
        /// maps null to an empty string, the same key the add used.
        /// </summary>
        private readonly string propertyName;


        public WeakEventPropertyToken(INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName)
        {
            this.source = new WeakReference<INotifyPropertyChanged>(source);
            this.handler = new WeakReference<EventHandler<PropertyChangedEventArgs>>(handler);
            this.propertyName = propertyName;
        }

        /// <summary>
        /// Dispoes this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if(disposing && (this.source != null))
            {
                INotifyPropertyChanged currentSource;
                EventHandler<PropertyChangedEventArgs> currentHandler;


                if (this.source.TryGetTarget(out currentSource) &&      //because of this we need the propertyname variable
                    this.handler.TryGetTarget(out currentHandler))
                {
                    // Reached only while both weak targets are alive; otherwise Dispose does
                    // nothing.
                    currentSource.RemovePropertyChangeHandler(currentHandler, this.propertyName);
                }
            }
        }
    }
}
