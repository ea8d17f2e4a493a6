/*
 * Edits an unsigned integer parameter, keeping Value as a uint so negative numbers cannot be held
 * at all. Each assignment to Value records the model's previous text in SavedValue and revalidates
 * through the evaluator. Any error blocks UpdateCommand through CanUpdate. The command writes to
 * the model only when Value differs and then runs the shared update step. Observers on the model's
 * Value and Unit bring changes made elsewhere back into this view model.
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
    public class ParameterUIntViewModel : ParameterViewModelBase
    {
        private readonly IParameterValueEvaluator parameterValueEvaluator;
        private readonly IParameterUIntModel castedModel;

        public ParameterUIntViewModel(IParameterHostBaseModel parameterHostModel, IParameterModel model, IParameterService parameterService, IRepresentationService representationService, Lazy<IPackageParameterHostBaseModel> localizedParameterHostModel, IPackageVariableResolver packageVariableResolver, Func<IDialogBase> messageDialogCreator, IParameterValueEvaluator parameterValueEvaluator, IPackageParameterFinder packageParameterFinder)
            : base(parameterHostModel, model, parameterService, representationService, localizedParameterHostModel, packageVariableResolver, messageDialogCreator, packageParameterFinder)
        {
            this.parameterValueEvaluator = parameterValueEvaluator;
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);

            if (Model is IParameterUIntModel model_)
            {
                castedModel = model_;
                // The setter runs here, so the starting value is validated at once. Unit is set
                // only by its observer.
                Value = model_.Value;
            }
            else
                throw new InvalidCastException($"'{Model.GetType().Name}' could not be casted into a IntModel.");

            // Reached only after the cast succeeded, so castedModel is non-null for the observers.
            CreateObservations();
        }

        public uint Value
        {
            get => Get<uint>();
            set
            {
                // Captured before Set, holding the model's text from before this edit.
                SavedValue = Model.ValueString;

                Set(value);

                // This also runs when UpdateValueProperty reloads from the model, so the error
                // state always describes the current Value.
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
        /// Disabled while ValidateValue has stored any error for Value.
        /// </summary>
        protected override bool CanUpdate(object param) => !ErrorsContainer.GetErrors(() => Value).Any();

        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
            // Uses the model's committed value, so an edit that has not been applied is not
            // adopted.
            ActionMessage = ParameterService.UpdateParameterValue(hosts, Model, castedModel.Value, Model.Adoptable);
            OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Adoption));
        }

        protected override void UpdateValueProperty()
        {
            ErrorsContainer.ClearErrors(() => Value);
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
                // Looks up the localized Unit of the package unsigned parameter by Id, with the
                // model's Unit passed as the last argument. This observer is created with true,
                // while the Value observer is created with false.
                Unit = GetLocalizedParameterProperty<IPackageParameterUIntegerModel>(Model.Id, packageFunctionUIntegerParameter => packageFunctionUIntegerParameter.Unit, castedModel.Unit);
            }, true).Register(this);
        }

        private void DoUpdateExecute(object obj)
        {
            // With equal values nothing is written and UpdateExecute is skipped.
            if (castedModel.Value == Value)
                return;

            castedModel.Value = Value;
            UpdateExecute(obj);
        }

        private void ValidateValue()
        {
            // Clearing before evaluation keeps messages from a previous value from lingering.
            ErrorsContainer.ClearErrors(() => Value);

            var errors = parameterValueEvaluator.EvaluateErrors(Model, Value).ToArray();

            if (errors.Any())
                ErrorsContainer.SetErrors(() => Value, errors);
        }
    }
}
