using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq.Expressions;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    

    /// <summary>
    /// Extensions for WeakEvents
    /// </summary>
    public static class WeakEventExtensions
    {
        /// <summary>
        /// Adds a PropertyChanged WeakEvent Handler for a Property Lambda Expression; disposing the returned token removes it.
        /// </summary>
        public static WeakEventPropertyToken AddPropertyChangeHandler<T>(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            return AddPropertyChangeHandler(source, handler, PropertySupport.ExtractPropertyName(propertyExpression));
        }

        /// <summary>
        /// Adds a PropertyChanged WeakEvent Handler for a named Property, or for every property when the name is null.
        /// </summary>
        public static WeakEventPropertyToken AddPropertyChangeHandler(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName = null)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            var propertyToken = new WeakEventPropertyToken(source, handler, propertyName);
            PropertyChangedEventManager.AddHandler(source, handler, propertyName ?? string.Empty);
            return propertyToken;
        }

        /// <summary>
        /// Removes a PropertyChanged WeakEvent Handler for a Property Lambda Expression
        /// </summary>
        /// <typeparam name="T">The Property type</typeparam>
        /// <param name="source">The INotifyPropertyChanged object</param>
        /// <param name="handler">The EventHandler</param>
        /// <param name="propertyExpression">The Property Lambda Expression</param>
        public static void RemovePropertyChangeHandler<T>(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, Expression<Func<T>> propertyExpression)
        {
            if(propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            // The name is read from a lambda such as () => this.Name, so a renamed property still
            // matches.
            string propertyName = PropertySupport.ExtractPropertyName(propertyExpression);
            RemovePropertyChangeHandler(source, handler, propertyName);
        }

        /// <summary>
        /// Removes a PropertyChanged WeakEvent Handler for a named Property Name.
        /// </summary>
        /// <param name="source">The INotifyPropertyChanged object</param>
        /// <param name="propertyName">Name of the Property or null if to remove all Handlers irrespective of property name</param>
        /// <param name="handler">The EventHandler</param>
        public static void RemovePropertyChangeHandler(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName = null)
        {
            //This will automatically remove the weak event handler from the internal event manager.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }


            // A null name maps to the empty string, which is the key PropertyChangedEventManager
            // uses for handlers registered for every property.
            PropertyChangedEventManager.RemoveHandler(source, handler, propertyName ?? string.Empty);
        }

        /// <summary>
        /// Adds as CollectionChanged WeakEvent Handle which will prevent memory leaks if a Subscriber terminates
        /// </summary>
        /// <param name="source">The INotifyCollectionChanged object</param>
        /// <param name="handler">The EventHandler</param>
        public static WeakEventCollectionToken AddCollectionChangeHandler(this INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> handler)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");

            }

            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            // The token holds only weak references, so keeping it does not keep the collection or
            // the subscriber alive. Disposing it removes the handler.
            var token = new WeakEventCollectionToken(source, handler);

            // Registered through the weak event manager, so the collection does not keep the
            // handler's target alive.
            CollectionChangedEventManager.AddHandler(source, handler);

            return token;
        }

        /// <summary>
        /// Removes the collection change handler.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="handler">The handler.</param>
        /// <exception cref="System.ArgumentNullException">
        /// source
        /// or
        /// handler
        /// </exception>
        public static void RemoveCollectionChangeHandler(this INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> handler)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");

            }

            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }


            CollectionChangedEventManager.RemoveHandler(source, handler);
        }
    }
}
