/*
 * Adds and removes an IWeakEventListener for changes of one property of an INotifyPropertyChanged
 * source, named by a string or, when adding, by a lambda expression. Removal takes only a string,
 * so a listener added by expression is removed with the matching property name.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IWeakPropertyChangedEventManagerProvider
    {
        void RemoveListener(INotifyPropertyChanged propertyChanged, IWeakEventListener listener, string propertyName);
        void AddListener(INotifyPropertyChanged propertyChanged, IWeakEventListener listener, string propertyName);
        void AddListener(INotifyPropertyChanged propertyChanged, IWeakEventListener listener,
            Expression<Func<object>> propertyNameFunc);
    }
}
