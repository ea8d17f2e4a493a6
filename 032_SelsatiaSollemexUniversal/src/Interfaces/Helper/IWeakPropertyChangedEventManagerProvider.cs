/*
 * The add and remove calls for weak property-changed listeners. PropertyObserver and
 * PropertyObserverFactory depend on this interface.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IWeakPropertyChangedEventManagerProvider
    {
        void RemoveListener(INotifyPropertyChanged propertyChanged, IWeakEventListener listener, string propertyName);

        void AddListener(INotifyPropertyChanged propertyChanged, IWeakEventListener listener, string propertyName);

        /// <summary>
        /// Names the property by an expression instead of a string.
        /// </summary>
        void AddListener(INotifyPropertyChanged propertyChanged, IWeakEventListener listener,
                         Expression<Func<object>> propertyNameFunc);
    }
}
