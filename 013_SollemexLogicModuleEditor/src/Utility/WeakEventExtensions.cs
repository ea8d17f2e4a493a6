/*
 * Subscribes handlers to PropertyChanged through the WPF PropertyChangedEventManager. It returns a
 * WeakEventPropertyToken built from the same source, handler and property name.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Mvvm;

namespace Sollemex.LogicModule.Editor.Utility
{
    internal static class WeakEventExtensions
    {
        internal static WeakEventPropertyToken AddPropertyChangeHandler<T>(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            // Prism's PropertySupport turns a lambda such as () => Name into the string "Name".
            var propertyName = PropertySupport.ExtractPropertyName(propertyExpression);
            return AddPropertyChangeHandler(source, handler, propertyName);
        }

        internal static WeakEventPropertyToken AddPropertyChangeHandler(
            this INotifyPropertyChanged source,
            EventHandler<PropertyChangedEventArgs> handler,
            string propertyName = null)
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
            // The manager receives string.Empty for a null name, which subscribes to changes of
            // every property, while the token keeps the name as it was passed.
            PropertyChangedEventManager.AddHandler(source, handler, propertyName ?? string.Empty);
            return propertyToken;
        }
    }
}
