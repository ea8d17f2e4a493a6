/*
 * Edits a text parameter and writes it back to the model, Unicode-normalized when the model
 * declares an encoding. Each assignment to Value records the model's previous text in SavedValue
 * and stores the evaluator's errors, which disable UpdateCommand through CanUpdate.
 * GetValidationResult gives the same evaluator as a function that returns one joined message, so a
 * caller can check text without touching the error store. An observer on the model's Value reloads
 * the text and refreshes the tooltip.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    public class ParameterStringViewModel : ParameterViewModelBase
    {
        private readonly IParameterStringModel stringModel;
        private readonly IParameterValueEvaluator parameterValueEvaluator;

        public ParameterStringViewModel(IParameterHostBaseModel parameterHostModel, IParameterModel model, IParameterService parameterService, IRepresentationService representationService, Lazy<IPackageParameterHostBaseModel> localizedParameterHostModel, IPackageVariableResolver packageVariableResolver, Func<IDialogBase> messageDialogCreator, IParameterValueEvaluator parameterValueEvaluator, IPackageParameterFinder packageParameterFinder)
            : base(parameterHostModel, model, parameterService, representationService, localizedParameterHostModel, packageVariableResolver, messageDialogCreator, packageParameterFinder)
        {
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);
            this.parameterValueEvaluator = parameterValueEvaluator;

            if (Model is IParameterStringModel model_)
            {
                stringModel = model_;
                Value = model_.Value;
                // Called only after the cast succeeds, because the observer reads stringModel.
                CreateObservations();
            }
            else
                throw new InvalidCastException($"'{Model.GetType().Name}' could not be casted into a StringModel.");
        }

        /// <summary>
        /// Blank or whitespace-only text gives no tooltip at all instead of an empty one.
        /// </summary>
        public override string ValueTooltip => string.IsNullOrWhiteSpace(Value) ? null : Value;

        /// <summary>
        /// Unlike the Value setter, this path returns the messages and does not change
        /// ErrorsContainer.
        /// </summary>
        public Func<string, string> GetValidationResult => AggregateErrors;

        public string Value
        {
            get => Get<string>();
            set
            {
                // Read before Set, so SavedValue holds the model's text from before the edit.
                SavedValue = Model.ValueString;

                Set(value);

                EvaluateErrors(value);
            }
        }

        protected override bool CanUpdate(object param) => !ErrorsContainer.GetErrors(() => Value).Any();

        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
            // Adopts the committed model text, which may be the normalized form and not the exact
            // typed text.
            ActionMessage = ParameterService.UpdateParameterValue(hosts, Model, stringModel.Value, Model.Adoptable);
            OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Adoption));
        }

        protected override void UpdateValueProperty()
        {
            ErrorsContainer.ClearErrors(() => Value);
            Value = stringModel.Value;
            this.RaisePropertyChanged(() => Value, RaisePropertyChanged);
            // ValueTooltip is computed from Value, so its change is raised here as well.
            this.RaisePropertyChanged(() => ValueTooltip, RaisePropertyChanged);
        }

        private void CreateObservations()
        {
            PropertyObserverFactory.CreateStatic(stringModel, nameof(stringModel.Value), changedModel =>
            {
                UpdateValueProperty();
            }, false).Register(this);
        }

        private void DoUpdateExecute(object obj)
        {
            // The comparison uses the typed text before normalization, so text that differs from
            // the model only in compatibility forms still passes this check and is written.
            if (stringModel.Value == Value)
                return;

            // With no encoding the text is stored as typed. Otherwise NFKC folds compatibility
            // characters; for example, the "fi" ligature becomes the two letters "f" and "i".
            stringModel.Value = stringModel.Encoding == EncodingTypeEnum.None ? Value : Value.Normalize(NormalizationForm.FormKC);
            UpdateExecute(obj);
        }

        private string AggregateErrors(string value)
        {
            var errors = parameterValueEvaluator.EvaluateErrors(stringModel, value).ToArray();

            // Joins the messages with newlines, so errors "A" and "B" give "A\nB"; with no errors
            // the result is null.
            return errors.Any() ? errors.Aggregate((result, add) => $"{result}\n{add}") : null;
        }

        private void EvaluateErrors(string value)
        {
            // Clears first so that a value which now passes leaves no old messages.
            ErrorsContainer.ClearErrors(() => Value);

            var errors = parameterValueEvaluator.EvaluateErrors(stringModel, value).ToArray();

            if (errors.Any())
                ErrorsContainer.SetErrors(() => Value, errors);
        }
    }
}
