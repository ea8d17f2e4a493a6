/*
 * Edits a true/false parameter. The constructor requires an IParameterBoolModel, copies its value
 * into the bindable Value and subscribes to changes on the model. The user edits Value, and the
 * update command writes it back into the model only when the two differ, then hands off to the
 * base UpdateExecute. Model changes flow the other way through UpdateValueProperty.
 * AdoptValueForHosts pushes the model's current value to other hosts through the parameter
 * service.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Ui.Parameter.Models;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    /// <summary>
    /// base implementation for the BoolEditor view model
    /// </summary>
    public class ParameterBoolViewModel : ParameterViewModelBase
    {
        /// <summary>
        /// Same object as Model, held under its boolean interface so its value can be read without
        /// casting each time.
        /// </summary>
        private readonly IParameterBoolModel castedModel;

        /// <summary>
        /// creates an instance of <see cref="ParameterBoolViewModel"/>, by setting the given model, the value and the update command
        /// </summary>
        /// <param name="parameterHostModel">The parameter host model.</param>
        /// <param name="model"></param>
        /// <param name="parameterService"></param>
        /// <param name="representationService"></param>
        /// <param name="localizedPackageParameterHostModel"></param>
        /// <param name="packageVariableResolver">The package variable replacer.</param>
        /// <param name="messageDialogCreator"></param>
        /// <param name="packageParameterFinder"></param>
        public ParameterBoolViewModel(
            IParameterHostBaseModel parameterHostModel,
            IParameterModel model,
            IParameterService parameterService,
            IRepresentationService representationService,
            Lazy<IPackageParameterHostBaseModel> localizedPackageParameterHostModel,
            IPackageVariableResolver packageVariableResolver,
            Func<IDialogBase> messageDialogCreator,
            IPackageParameterFinder packageParameterFinder)
            : base(parameterHostModel, model, parameterService, representationService, localizedPackageParameterHostModel, packageVariableResolver, messageDialogCreator, packageParameterFinder)
        {
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);

            // castedModel must be set before CreateObservations, because the observer is attached
            // to it; a model of any other type throws instead.
            if (Model is IParameterBoolModel boolModel)
            {
                castedModel = boolModel;
                Value = boolModel.Value;

                CreateObservations();
            }
            else
            {
                throw new InvalidCastException("'" + Model.GetType().Name + "' could not be casted into a BoolModel.");
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public bool Value
        {
            get => Get<bool>();
            set
            {
                // Records the model's string form before the new value is stored, so SavedValue
                // holds the value as it was before this edit.
                SavedValue = Model.ValueString;
                Set(value);
            }
        }

        public override string ValueTooltip => null;

        protected override void UpdateValueProperty()
        {
            // Clears any errors on Value first, then reloads from the model and raises Value's
            // change notification explicitly.
            ErrorsContainer.ClearErrors(() => Value);
            Value = castedModel.Value;
            this.RaisePropertyChanged(() => Value);
        }

        protected override bool CanUpdate(object param)
        {
            return true;
        }

        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
            // Sends the model's value, not the pending Value, to the given hosts; the service's
            // returned message becomes ActionMessage before listeners are notified.
            ActionMessage = ParameterService.UpdateParameterValue(hosts, Model, castedModel.Value, Model.Adoptable);
            OnNotification(new Universal.Types.NotifyActionPerformedEventArgs());
        }

        private void CreateObservations()
        {
            // When the observer reports a change on the model, the view model reloads Value, so
            // edits made elsewhere appear here.
            PropertyObserverFactory.CreateStatic<IParameterBoolModel>(castedModel, () => Value, (changedModel) =>
            {
                UpdateValueProperty();
            }).Register(this);
        }

        private void DoUpdateExecute(object obj)
        {
            // Only the two concrete model types are written. Any other IParameterBoolModel, or a
            // Value equal to the model's, leaves the model untouched and skips UpdateExecute. For
            // example, a model holding false with Value true sets the model to true and then calls
            // UpdateExecute.
            if (Model is GenericParameterBoolModel genericBoolModel && genericBoolModel.Value != Value)
            {
                genericBoolModel.Value = Value;
                UpdateExecute(obj);
            }
            else if (Model is ParameterBoolModel parameterBoolModel && parameterBoolModel.Value != Value)
            {
                parameterBoolModel.Value = Value;
                UpdateExecute(obj);
            }
        }
    }
}
