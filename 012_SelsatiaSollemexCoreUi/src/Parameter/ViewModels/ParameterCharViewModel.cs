/*
 * Edits a single-character parameter through a string Value, so the text box can hold any input
 * while validation flags anything that is not exactly one character. The setter records
 * SavedValue, stores the text and validates it, and CanUpdate blocks the update command while
 * Value has errors. The update command writes the first character into the model when the string
 * forms differ. A model observer reloads Value from Model.ValueString when the model changes
 * elsewhere. AdoptValueForHosts sends the model's character to other hosts through the parameter
 * service.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Ui.Parameter.Models;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Localization;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    /// <summary>
    /// base implementation for the CharEditor view model
    /// </summary>
    public class ParameterCharViewModel : ParameterViewModelBase
    {
        /// <summary>
        /// Same object as Model under its char interface; it is assigned only after the constructor
        /// has already set Value.
        /// </summary>
        private readonly IParameterCharModel castedModel;

        /// <summary>
        /// creates an instance of <see cref="ParameterCharViewModel"/>, by setting the given model, the value, the validaton function and the update command
        /// </summary>
        /// <param name="parameterHostModel">The parameter host model.</param>
        /// <param name="model"></param>
        /// <param name="parameterService"></param>
        /// <param name="representationService"></param>
        /// <param name="localizedParameterHostModel"></param>
        /// <param name="packageVariableResolver">The package variable replacer.</param>
        /// <param name="messageDialogCreator"></param>
        /// <param name="packageParameterFinder"></param>
        public ParameterCharViewModel(
            IParameterHostBaseModel parameterHostModel,
            IParameterModel model,
            IParameterService parameterService,
            IRepresentationService representationService,
            Lazy<IPackageParameterHostBaseModel> localizedParameterHostModel,
            IPackageVariableResolver packageVariableResolver,
            Func<IDialogBase> messageDialogCreator,
            IPackageParameterFinder packageParameterFinder)
            : base(parameterHostModel, model, parameterService, representationService, localizedParameterHostModel, packageVariableResolver, messageDialogCreator, packageParameterFinder)
        {
            // A direct cast, so a model that does not implement IParameterCharModel throws
            // InvalidCastException here, before the type check below.
            Value = ((IParameterCharModel)model).Value.ToString(System.Globalization.CultureInfo.CurrentCulture);

            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);

            if (model is IParameterCharModel charModel)
            {
                castedModel = charModel;
                CreateObservations();
            }
            else
            {
                throw new InvalidCastException("'" + Model.GetType().Name + "' could not be casted into a FCharModel.");
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get => Get<string>();
            set
            {
                // SavedValue takes the model's string before the edit replaces Value.
                SavedValue = Model.ValueString;
                Set(value);
                // Runs on every assignment, including those in the constructor and in
                // UpdateValueProperty, so the errors describe the text just stored.
                ValidateValue(value);
            }
        }

        public override string ValueTooltip => null;

        protected override void UpdateValueProperty()
        {
            ErrorsContainer.ClearErrors(() => Value);
            // Reloads from ValueString rather than from the char itself; the setter re-validates
            // the result.
            Value = Model.ValueString;
            this.RaisePropertyChanged(() => Value);
        }

        protected override bool CanUpdate(object param)
        {
            // The command is enabled only while Value has no recorded errors, so through the
            // command DoUpdateExecute sees only one-character text.
            return !ErrorsContainer.GetErrors(() => Value).Any();
        }

        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
            ActionMessage = ParameterService.UpdateParameterValue(hosts, Model, castedModel.Value, Model.Adoptable);
            OnNotification(new Universal.Types.NotifyActionPerformedEventArgs());
        }

        private void DoUpdateExecute(object obj)
        {
            // Compares the two as strings in the current culture and writes only when they differ.
            // For example, a model holding 'a' with Value "b" stores 'b' and calls UpdateExecute.
            if (castedModel.Value.ToString(System.Globalization.CultureInfo.CurrentCulture) != Value)
            {
                // Takes index 0, which the CanUpdate check keeps to a one-character string when
                // reached through the command.
                castedModel.Value = Value.ToCharArray()[0];
                UpdateExecute(obj);
            }
        }

        private void CreateObservations()
        {
            PropertyObserverFactory.CreateStatic<IParameterCharModel>(castedModel, () => Value, (changedModel) =>
            {
                UpdateValueProperty();
            }).Register(this);
        }

        private void ValidateValue(string value)
        {
            ErrorsContainer.ClearErrors(() => Value);
            // Counts chars, so "", "ab" and "xyz" fail and "x" passes. A character outside the
            // Basic Multilingual Plane takes two chars in a string, so it also fails.
            if (value.ToCharArray().Length != 1)
            {
                ErrorsContainer.SetErrors(() => Value, new[] { SafeString.Format("Value is not a valid Char") });
            }
        }
    }
}
