/*
 * Creates PropertyObserver instances that watch one property of an INotifyPropertyChanged object
 * and take an action over that object; the property is named either by a string or by a lambda
 * expression.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    public interface IPropertyObserverFactory
    {
        PropertyObserver<T> Create<T>(T observedInstance, string propertyName, Action<T> action) where T : class, INotifyPropertyChanged;

        PropertyObserver<T> Create<T>(T observedInstance, Expression<Func<object>> propertyNameExpression,
            Action<T> action) where T : class, INotifyPropertyChanged;
    }
}
