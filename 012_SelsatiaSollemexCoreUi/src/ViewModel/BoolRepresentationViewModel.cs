/*
 * Turns a nullable bool, read through a getter delegate, into an editable Value for a toggle
 * control, and writes edits back through a setter delegate. The constructor and UpdateViewModel
 * both reload from the getter and then validate. The Value setter validates, then calls the setter
 * delegate only when there are no errors and the new value differs from what the getter returns
 * now.
 */
namespace Selsatia.Sollemex.Core.Ui.ViewModel
{
    using Selsatia.Sollemex.Universal.Mvvm;
    using Prism.Mvvm;
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Input;

    public class BoolRepresentationViewModel : TypedRepresentationViewModelBase
    {
        private readonly Func<bool?> getModelValue;
        private readonly Action<bool?> setModelValue;
        /// <summary>
        /// Local copy that the UI edits; it can differ from the model until the setter delegate
        /// runs.
        /// </summary>
        private bool? value;

        public BoolRepresentationViewModel(
            Func<bool?> getModelValue,
            Action<bool?> setModelvalue,
            ICommand saveCommand,
            ICommand resetCommand,
            INotifyPropertyChanged model,
            string observableModelProperty,
            Visibility resetButtonVisibility,
            bool isNullable = false,
            string representation = "toggleButton")
            : base(saveCommand, resetCommand, representation, model, observableModelProperty, resetButtonVisibility, isNullable)
        {
            this.getModelValue = getModelValue;
            this.setModelValue = setModelvalue;
            this.ValueToolTip = Resources.Resources.ValidatedBoolToolTip;
            this.value = this.getModelValue();

            this.TrueText = "1";
            this.FalseText = "0";

            this.Validate();
        }

        public bool? Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
                this.Validate();
                // The getter is compared fresh, so a value the model already holds is not written
                // again. PropertyChanged is raised even when nothing is written.
                if (!this.ErrorsContainer.HasErrors && this.EvaluateValueChanged())
                {
                    this.setModelValue(this.value);
                }

                this.RaisePropertyChanged(nameof(this.Value));
            }
        }

        public string TrueText { get; set; }

        public string FalseText { get; set; }

        public override string ToString()
        {
            // With the texts set in the constructor, true gives "1", false gives "0" and null
            // gives an empty string.
            return this.value.HasValue ? this.value.Value ? this.TrueText : this.FalseText : string.Empty;
        }

        protected sealed override void Validate()
        {
            this.ErrorsContainer.ClearErrors(() => this.Value);

            // The predicate is true only when Value is null. Its result is not used, because a
            // bool has no format or range left to check.
            this.IsValidatable(
                () => !this.Value.HasValue,
                PropertySupport.ExtractPropertyName(() => this.Value));
        }

        protected override void UpdateViewModel()
        {
            this.value = this.getModelValue();
            this.Validate();
            this.RaisePropertyChanged(() => this.Value);
        }

        /// <summary>
        /// Returns true if view model value differs from model value, otherwise returns false.
        /// </summary>
        private bool EvaluateValueChanged()
        {
            bool? viewModelValue = this.value;
            bool? modelValue = this.getModelValue();

            // Uses lifted nullable equality: null against null counts as unchanged, while null
            // against false counts as changed.
            return !(viewModelValue == modelValue);
        }
    }
}
