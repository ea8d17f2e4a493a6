/*
 * Edits a signed integer parameter directly as an int. Each assignment to Value records the
 * model's previous text in SavedValue and revalidates through the evaluator. Validation errors
 * disable UpdateCommand through CanUpdate. The command copies Value into the model only when the
 * two differ and then runs the shared update step. Observers keep Value and Unit in step with
 * changes made to the model elsewhere.
 */
using System;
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
    public class ParameterIntViewModel : ParameterViewModelBase
    {
        private readonly IParameterValueEvaluator parameterValueEvaluator;
        private readonly IParameterIntModel castedModel;

        public ParameterIntViewModel(IParameterHostBaseModel parameterHostModel, IParameterModel model, IParameterService parameterService, IRepresentationService representationService, Lazy<IPackageParameterHostBaseModel> localizedParameterHostModel, IPackageVariableResolver packageVariableResolver, Func<IDialogBase> messageDialogCreator, IParameterValueEvaluator parameterValueEvaluator, IPackageParameterFinder packageParameterFinder)
            : base(parameterHostModel, model, parameterService, representationService, localizedParameterHostModel, packageVariableResolver, messageDialogCreator, packageParameterFinder)
        {
            this.parameterValueEvaluator = parameterValueEvaluator;
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);

            if (Model is IParameterIntModel model_)
            {
                castedModel = model_;
                // The setter runs here, so the initial value is validated at once. Unit is not
                // assigned in the constructor; only the Unit observer sets it.
                Value = model_.Value;
            }
            else
                throw new InvalidCastException($"'{Model.GetType().Name}' could not be casted into a IntModel.");

            // This sits after the if/else, so it runs only when the cast succeeded and castedModel
            // is set.
            CreateObservations();
        }

        public int Value
        {
            get => Get<int>();
            set
            {
                // Taken before Set, so it reflects the model as it was before this edit.
                SavedValue = Model.ValueString;

                Set(value);

                // Validation runs on every assignment, including model-driven ones from
                // UpdateValueProperty.
                ValidateValue();
            }
        }

        public string Unit
        {
            get => Get<string>();
            set => Set(value);
        }

        public override string ValueTooltip => $"{Resources.Resources.ValueRangeMinimumMaximum} {castedModel.Min}..{castedModel.Max}";

        /// <summary>
        /// Enabled only while ValidateValue has stored no error for Value.
        /// </summary>
        protected override bool CanUpdate(object param) => !ErrorsContainer.GetErrors(() => Value).Any();

        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
            // Adopts the model's committed integer, not an unapplied edit.
            ActionMessage = ParameterService.UpdateParameterValue(hosts, Model, castedModel.Value, Model.Adoptable);
            OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Adoption));
        }

        protected override void UpdateValueProperty()
        {
            ErrorsContainer.ClearErrors(() => Value);
            // Reloading from the model goes through the setter, so the reloaded value is
            // revalidated after the errors are cleared.
            Value = castedModel.Value;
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
                // Looks up the localized Unit of the package integer parameter by Id, with the
                // model's Unit passed as the last argument. This observer is created with true,
                // while the Value observer is created with false.
                Unit = GetLocalizedParameterProperty<IPackageParameterIntegerModel>(Model.Id, packageFunctionIntegerParameter => packageFunctionIntegerParameter.Unit, castedModel.Unit);
            }, true).Register(this);
        }

        private void DoUpdateExecute(object obj)
        {
            // An exact comparison. If nothing changed, the model is not touched and UpdateExecute
            // does not run.
            if (castedModel.Value == Value)
                return;

            castedModel.Value = Value;
            UpdateExecute(obj);
        }

        private void ValidateValue()
        {
            // Clearing first drops messages left from an earlier value.
            ErrorsContainer.ClearErrors(() => Value);

            var errors = parameterValueEvaluator.EvaluateErrors(Model, Value).ToArray();

            if (errors.Any())
                ErrorsContainer.SetErrors(() => Value, errors);
        }
    }
}
