/*
 * Wraps WPF's PropertyChangedEventManager behind the property provider interface. PropertyObserver
 * adds itself through it when constructed and removes itself on Dispose.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Helper
{
    public class WeakPropertyChangedEventManagerProvider : IWeakPropertyChangedEventManagerProvider
    {
        #region IWeakPropertyChangedEventManagerProvider Members

        public void RemoveListener(INotifyPropertyChanged propertyChanged, IWeakEventListener listener, string propertyName)
        {
            // Removing makes the listener stop getting this source's changes for that property
            // name.
            PropertyChangedEventManager.RemoveListener(propertyChanged, listener, propertyName);
        }

        #endregion

        #region IWeakPropertyChangedEventManagerProvider Members

        public void AddListener(INotifyPropertyChanged propertyChanged, IWeakEventListener listener, string propertyName)
        {
            // A null source is ignored, so an observer can be built over a missing object without
            // an exception.
            if (propertyChanged != null)
            {
                PropertyChangedEventManager.AddListener(propertyChanged, listener, propertyName);
            }
        }

        public void AddListener(INotifyPropertyChanged propertyChanged, IWeakEventListener listener,
                                Expression<Func<object>> propertyNameFunc)
        {
            // The expression is turned into a name and sent through the string overload, so it
            // gets the same null check.
            AddListener(propertyChanged, listener, propertyNameFunc.GetExpressionMemberName());
        }

        #endregion
    }
}
