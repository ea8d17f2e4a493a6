/*
 * Adds INotifyDataErrorInfo to NotifyBindableBase by handing error storage and HasErrors to an
 * ErrorsContainer<string>, which subclasses fill through the protected property. The container
 * gets OnErrorsChanged as its callback, so each property name it reports is raised as
 * ErrorsChanged with this object as sender.
 */
using System;
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.Universal.Mvvm
{
    public class ValidatableBindableBase : NotifyBindableBase, INotifyDataErrorInfo
    {
        #region Fields

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        #endregion

        public ValidatableBindableBase()
        {
            this.ErrorsContainer = new ErrorsContainer<string>(this.OnErrorsChanged);
        }

        #region Properties

        /// <summary>
        /// Gets a value that indicates whether the object has validation errors.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return this.ErrorsContainer.HasErrors;
            }
        }

        protected ErrorsContainer<string> ErrorsContainer { get; }

        #endregion

        #region Methods

        public System.Collections.IEnumerable GetErrors(string propertyName)
        {
            return this.ErrorsContainer.GetErrors(propertyName);
        }

        /// <summary>
        /// Lets code name the property by a lambda such as () =&gt; this.Name instead of a string.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> GetErrors<TProperty>(System.Linq.Expressions.Expression<Func<TProperty>> propertyExpression)
        {
            return this.ErrorsContainer.GetErrors(propertyExpression);
        }

        private void OnErrorsChanged(string propertyName)
        {
            this.ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        #endregion
    }
}
