using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Helper
{
    /// <summary>
    /// Builds PropertyObserver instances. The instance methods use the injected provider, while the
    /// static methods create a new WeakPropertyChangedEventManagerProvider on each call and need no
    /// injected instance.
    /// </summary>
    public class PropertyObserverFactory : IPropertyObserverFactory
    {
        private readonly IWeakPropertyChangedEventManagerProvider weakPropertyChangedEventManagerProvider;

        public PropertyObserverFactory(IWeakPropertyChangedEventManagerProvider weakPropertyChangedEventManagerProvider)
        {
            this.weakPropertyChangedEventManagerProvider = weakPropertyChangedEventManagerProvider;
        }

        /// <summary>
        ///     Creates a Property Observer that handles a PropertyChanged event for the given property
        /// </summary>
        /// <typeparam name="T">Contained object in which the property is defined</typeparam>
        /// <param name="observedInstance">The observed object.</param>
        /// <param name="propertyNameExpression">Property to observe</param>
        /// <param name="action">The action to be run when the given property is changed; without one, set it by PropertyObserver.OnChangeDo</param>
        /// <param name="initAction">Default false, true to run the action when the PropertyObserver is created</param>
        /// <returns>A PropertyObserver</returns>
        public static PropertyObserver<T> CreateStatic<T>(T observedInstance,
                                                          Expression<Func<object>> propertyNameExpression,
                                                          Action<T> action = null, bool initAction = false)
            where T : class, INotifyPropertyChanged
        {
            // The initial action runs before the observer subscribes, so a change raised by the
            // action itself is not observed.
            if (initAction)
            {
                action(observedInstance);
            }

            // The expression is turned into a property name string by GetExpressionMemberName
            // before the observer subscribes.
            return new PropertyObserver<T>(observedInstance, propertyNameExpression.GetExpressionMemberName(), action,
                                           new WeakPropertyChangedEventManagerProvider());
        }

        /// <summary>
        ///     Creates a Property Observer for the property that the selector names, e.g. o => o.Name
        /// </summary>
        public static PropertyObserver<T> CreateStatic<T>(T observedInstance, Expression<Func<T, object>> propertySelector,
                                                          Action<T> action, bool raiseInitially)
            where T : class, INotifyPropertyChanged
        {
            return CreateStatic(observedInstance, propertySelector.GetExpressionMemberName(), action, raiseInitially);
        }

        /// <summary>
        ///     Creates a Property Observer that handles a PropertyChanged event for the given property
        /// </summary>
        /// <typeparam name="T">Contained object in which the property is defined</typeparam>
        /// <param name="observedInstance">The observed object.</param>
        /// <param name="propertyName">Property to observe</param>
        /// <param name="action">The action to be run when the given property is changed</param>
        /// <param name="initAction">Default false, true to run the action when the PropertyObserver is created</param>
        /// <returns>A PropertyObserver</returns>
        public static PropertyObserver<T> CreateStatic<T>(T observedInstance, string propertyName, Action<T> action,
                                                          bool initAction = false)
            where T : class, INotifyPropertyChanged
        {
            // As in the expression overload, the action runs once before subscription when
            // initAction is true.
            if (initAction)
            {
                action(observedInstance);
            }

            return new PropertyObserver<T>(observedInstance, propertyName, action, new WeakPropertyChangedEventManagerProvider());
        }

        /// <summary>
        ///     Creates a Property Observer that handles a PropertyChanged event for the given property
        /// </summary>
        /// <typeparam name="T">Contained object in which the property is defined</typeparam>
        /// <param name="observedInstance">The observed object.</param>
        /// <param name="propertyName">Property to observe</param>
        /// <param name="action">The action to be run when the given property is changed</param>
        /// <returns>A PropertyObserver</returns>
        public PropertyObserver<T> Create<T>(T observedInstance, string propertyName, Action<T> action)
            where T : class, INotifyPropertyChanged
        {
            // Unlike the static overloads, this never runs the action up front. The first call
            // happens on the first matching change.
            return new PropertyObserver<T>(observedInstance, propertyName, action, weakPropertyChangedEventManagerProvider);
        }

        public PropertyObserver<T> Create<T>(T observedInstance, Expression<Func<object>> propertyNameExpression,
                                             Action<T> action)
            where T : class, INotifyPropertyChanged
        {
            // Resolves the expression to a name and delegates, so both instance overloads share
            // the injected provider.
            return Create(observedInstance, propertyNameExpression.GetExpressionMemberName(), action);
        }
    }
}
