/*
 * Edits a floating-point parameter as culture-formatted text and writes it back to the model as a
 * double. Each edit of Value records the model's previous text in SavedValue and revalidates
 * through the value evaluator. Any validation errors disable UpdateCommand through CanUpdate. When
 * the command runs, the text is parsed and the model is written only if the value really changed.
 * Observers on the model's Value and Unit push outside changes back into the view model, so the
 * displayed text follows the model.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    public class ParameterFloatViewModel : ParameterViewModelBase
    {
        /// <summary>
        /// Parsing and formatting both use the current UI culture, so "1,5" is read as 1.5 under a
        /// culture whose decimal separator is a comma, and 1.5 is shown back as "1,5".
        /// </summary>
        private static readonly CultureInfo CastCulture = CultureInfo.CurrentUICulture;
        /// <summary>
        /// Empty or null text becomes NaN instead of going to the converter, which lets validation
        /// and DoUpdateExecute treat a cleared field as "no number".
        /// </summary>
        private static readonly Func<string, double> CastToFloat = value => string.IsNullOrEmpty(value) ? double.NaN : TypeConversion.ConvertToDouble(value, CastCulture);
        private static readonly Func<double, string> CastToString = value => TypeConversion.ConvertToString(value, CastCulture);

        private readonly IParameterValueEvaluator parameterValueEvaluator;
        /// <summary>
        /// Set once in the constructor; a non-float model throws there, so this field is non-null
        /// for the object's whole lifetime.
        /// </summary>
        private readonly IParameterFloatModel castedModel;

        public ParameterFloatViewModel(IParameterHostBaseModel parameterHostModel, IParameterModel model, IParameterService parameterService, IRepresentationService representationService, Lazy<IPackageParameterHostBaseModel> localizedParameterHostModel, IPackageVariableResolver packageVariableResolver, Func<IDialogBase> messageDialogCreator, IParameterValueEvaluator parameterValueEvaluator, IPackageParameterFinder packageParameterFinder)
            : base(parameterHostModel, model, parameterService, representationService, localizedParameterHostModel, packageVariableResolver, messageDialogCreator, packageParameterFinder)
        {
            this.parameterValueEvaluator = parameterValueEvaluator;
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);

            if (Model is IParameterFloatModel model_)
            {
                castedModel = model_;
                // Assigning through the property setter already validates the initial text and
                // fills SavedValue.
                Value = CastToString(model_.Value);
                // Looks up the Unit of the matching package parameter by Id, with the model's own
                // Unit passed as the last argument; the same call runs again in the Unit observer.
                Unit = GetLocalizedParameterProperty<IPackageParameterFloatModel>(castedModel.Id, packageFunctionParameterModel => packageFunctionParameterModel.Unit, castedModel.Unit);
                // Runs after castedModel is assigned, because both observers read castedModel.
                CreateObservations();
            }
            else
                throw new InvalidCastException($"'{Model.GetType().Name}' could not be casted into a FloatModel.");
        }

        public string Value
        {
            get => Get<string>();
            set
            {
                // Captured before Set, so SavedValue holds the model's text as it was before this
                // edit.
                SavedValue = Model.ValueString;

                Set(value);

                // Validates the raw text on every assignment, including assignments from
                // UpdateValueProperty, so the error state always matches what is displayed.
                ValidateValue(value);
            }
        }

        public string Unit
        {
            get => Get<string>();
            private set => Set(value);
        }

        public override string ValueTooltip => $"{Resources.Resources.ValueRangeMinimumMaximum} {castedModel?.Min}..{castedModel?.Max}";

        /// <summary>
        /// Ties the command to ValidateValue: any error stored for Value disables the update.
        /// </summary>
        protected override bool CanUpdate(object param) => !ErrorsContainer.GetErrors(() => Value).Any();

        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
            // Sends the model's committed value, not the text being edited, so an edit that has
            // not been applied is not adopted.
            ActionMessage = ParameterService.UpdateParameterValue(hosts, Model, castedModel?.Value, Model.Adoptable);
            OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Adoption));
        }

        protected override void UpdateValueProperty()
        {
            ErrorsContainer.ClearErrors(() => Value);
            // Re-formats the model's number with the same culture, replacing any text the user has
            // typed but not applied.
            Value = CastToString(castedModel?.Value ?? 0);
            this.RaisePropertyChanged(() => Value, RaisePropertyChanged);
        }

        private void CreateObservations()
        {
            PropertyObserverFactory.CreateStatic(castedModel, nameof(castedModel.Value), changedModel =>
            {
                UpdateValueProperty();
            }, false).Register(this);

            PropertyObserverFactory.CreateStatic(castedModel, nameof(castedModel.Unit), changedModel =>
            {
                Unit = GetLocalizedParameterProperty<IPackageParameterFloatModel>(castedModel.Id, packageFunctionParameterModel => packageFunctionParameterModel.Unit, castedModel.Unit);
            }, false).Register(this);
        }

        private void DoUpdateExecute(object obj)
        {
            if (castedModel is { } model)
            {
                var currentValue = CastToFloat(Value);

                // Skips NaN and changes of 0.001 or less. For example, with a model value of 2.5,
                // "2.5004" gives a difference of 0.0004 and nothing is written, while "2.502"
                // gives 0.002 and the model becomes 2.502.
                if (double.IsNaN(currentValue) || Math.Abs(model.Value - currentValue) <= .001) return;

                model.Value = currentValue;
                UpdateExecute(obj);
            }
        }

        private void ValidateValue(string value)
        {
            // Empty text reaches the evaluator as NaN.
            var currentValue = CastToFloat(value);

            // Old errors are cleared first so that a corrected value does not keep its earlier
            // messages.
            ErrorsContainer.ClearErrors(() => Value);

            var errors = parameterValueEvaluator.EvaluateErrors(Model, currentValue).ToArray();

            if (errors.Any())
                ErrorsContainer.SetErrors(() => Value, errors);
        }
    }
}
