/*
 * Helpers that let any INotifyPropertyChanged run a set-and-notify step or raise a change named by
 * a lambda, with the raising itself left to a handler the caller supplies.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    public static class NotifyPropertyChangedExtensions
    {
        #region Methods

        public static bool SetProperty<T>(this INotifyPropertyChanged sender, ref T storage, T value, Action<string> handler, [CallerMemberName] string propertyName = "")
        {
            if (sender == null)
            {
                return false;
            }

            // object.Equals copes with null on either side, so null over null returns false
            // without calling the handler.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            handler?.Invoke(propertyName);
            return true;
        }

        public static void RaisePropertyChanged<T>(this INotifyPropertyChanged sender, Expression<Func<T>> propertyExpression, Action<string> handler)
        {
            if (sender == null)
            {
                return;
            }

            if (handler == null)
            {
                return;
            }

            // Prism's PropertySupport turns an expression such as () => this.Name into "Name".
            var propertyName = PropertySupport.ExtractPropertyName(propertyExpression);
            handler(propertyName);
        }

        #endregion
    }
}
