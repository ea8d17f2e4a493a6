using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// Extension form of <see cref="PropertyObserverFactory.CreateStatic{T}(T, Expression{Func{object}}, Action{T}, bool)"/>,
    /// called on the observed instance itself.
    /// </summary>
    public static class PropertyObserverExtensions
    {
        public static PropertyObserver<T> CreateStatic<T>(this T observedInstance, Expression<Func<object>> propertyNameExpression, Action<T> action, bool initAction = false)
            where T : class, INotifyPropertyChanged
        {
            return PropertyObserverFactory.CreateStatic(observedInstance, propertyNameExpression, action, initAction);
        }
    }
}
