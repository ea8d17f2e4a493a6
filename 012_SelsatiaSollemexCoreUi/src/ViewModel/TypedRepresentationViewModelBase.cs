/*
 * Base for view models that show one property of a model as an editable, typed value. The
 * constructor stores the save and reset commands, gives both the observed property name as
 * parameter, and subscribes to changes of that property so derived classes refresh through
 * UpdateViewModel. Derived classes supply ToString, which CompareTo uses for sorting, and
 * Validate, which can call IsValidatable to record a not-null error.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Functions;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    public abstract class TypedRepresentationViewModelBase : ValidatableBindableBase, ITypedRepresentationViewModel, IComparable
    {
        #region Constructors and Destructors

        protected TypedRepresentationViewModelBase(
            ICommand saveCommand,
            ICommand resetCommand,
            string representation,
            INotifyPropertyChanged model,
            string observedModelProperty,
            Visibility resetButtonVisibility,
            bool isNullable)
        {
            this.UiRepresentation = representation;
            this.ValueToolTip = null;
            this.SaveCommand = saveCommand;
            // Both command parameters carry the observed property name, so a command shared by
            // many rows can tell which property to save or reset.
            this.SaveCommandParameter = observedModelProperty;
            this.ResetCommand = resetCommand;
            this.ResetCommandParameter = observedModelProperty;
            this.ResetButtonVisibilty = resetButtonVisibility;
            this.IsNullable = isNullable;

            // The callback runs only on later changes of the observed property, so the abstract
            // UpdateViewModel is not called during construction.
            PropertyObserverFactory.CreateStatic(
                model,
                observedModelProperty,
                _ =>
            {
                this.UpdateViewModel();
            }).Register(this);
        }

        #endregion

        #region Public Properties

        public bool IsNullable { get; private set; }

        public Visibility Visibility
        {
            get { return this.Get<Visibility>(); }
            set { this.Set(value); }
        }

        public Visibility ResetButtonVisibilty
        {
            get { return this.Get<Visibility>(); }
            set { this.Set(value); }
        }

        public string ValueToolTip
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        public string UiRepresentation { get; private set; }

        public ICommand SaveCommand { get; set; }

        public object SaveCommandParameter { get; set; }

        public ICommand ResetCommand { get; set; }

        public object ResetCommandParameter { get; set; }

        #endregion

        #region Public Methods and Operators

        public int CompareTo(object obj)
        {
            // Sorting compares display texts under the current UI culture, ignoring full-width
            // versus half-width characters; obj must not be null, since its ToString is called
            // directly.
            return string.Compare(this.ToString(), obj.ToString(), System.Globalization.CultureInfo.CurrentUICulture, System.Globalization.CompareOptions.IgnoreWidth);
        }

        #endregion

        #region Methods

        protected bool IsValidatable(Func<bool> verifyNull, string propertyName)
        {
            // verifyNull reports whether the new value is null.
            var newValueIsNull = verifyNull();

            // An error is recorded only when nulls are disallowed; earlier errors for the property
            // are not cleared here.
            if (!this.IsNullable && newValueIsNull)
            {
                this.ErrorsContainer.SetErrors(propertyName, new[] { Resources.Resources.ValidatedValueShouldNotBeNull });
            }
            // Returns false for any null value, even on nullable rows, so callers can skip further
            // checks; e.g. IsNullable true and null gives no error but false.
            return !newValueIsNull;
        }

        /// <summary>
        /// Must be overridden because CompareTo orders rows by this text.
        /// </summary>
        public abstract override string ToString();

        protected abstract void Validate();

        protected abstract void UpdateViewModel();

        #endregion
    }
}
