/*
 * Edits a signed integer parameter whose Value is validated on every assignment against the
 * model's inclusive Min and Max. Any recorded error disables the update command through CanUpdate.
 * Running the command writes a changed value into the model and saves through the base class. The
 * base class's model observer then calls UpdateValueProperty to reload Value and clear old errors.
 * The unit text is resolved lazily and prefers the localized package parameter's unit over the
 * model's own.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Localization;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions.Parameter
{
    public class ParameterIntViewModel : ParameterViewModelBase
    {
        private readonly Lazy<string> unit;

        public ParameterIntViewModel(IParameterHostModel parameterHostModel, IParameterModel model,
            IRepositoryFactory repositoryFactory, IRepresentationService representationService, Lazy<IPackageParameterHostModel> localizedParameterHostModel)
            : base(parameterHostModel, model, repositoryFactory, representationService, localizedParameterHostModel)

        {
            // Goes through the setter, so the stored model value is range-checked when the editor
            // is built.
            Value = ((ParameterIntModel)Model).Value;
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);
            // Resolved on the first read of Unit and reused after that.
            unit = new Lazy<string>(() => GetLocalizedParameter<IPackageParameterIntegerModel>(Model.Id,
                packageFunctionIntegerParameter => packageFunctionIntegerParameter.Unit) ?? ((ParameterIntModel)Model).Unit);
        }

        public int Value
        {
            get { return Get<int>(); }
            set
            {
                Set(value);
                ValidateValue(value);
            }
        }

        public string Unit => unit.Value;
        /// <summary>
        /// For Min -5 and Max 5 this reads as the range resource text followed by '-5..5'.
        /// </summary>
        public override string ValueTooltip => $"{Resources.Resources.ValueRangeMinimumMaximum} {((ParameterIntModel)Model).Min}..{((ParameterIntModel)Model).Max}";

        protected override bool CanUpdate(object param)
        {
            return !ErrorsContainer.GetErrors(() => Value).Any();
        }

        protected override void UpdateValueProperty()
        {
            // Errors are cleared first, and the assignment then re-validates the model's value.
            ErrorsContainer.ClearErrors(() => Value);
            Value = ((ParameterIntModel)Model).Value;
            OnPropertyChanged(() => Value);
        }

        private void DoUpdateExecute(object obj)
        {
            // Equal values skip both the model write and the save.
            if (((ParameterIntModel)Model).Value != Value)
            {
                // ReSharper disable once PossibleNullReferenceException
                ((ParameterIntModel) Model).Value = Value;
                UpdateExecute(obj);
            }
        }

        private void ValidateValue(int value)
        {
            ErrorsContainer.ClearErrors(() => Value);
            ParameterIntModel parameterModel = Model as ParameterIntModel;

            // Both bounds are inclusive. With Min 0 and Max 10, a value of 12 records the maximum
            // message, -1 records the minimum message, and 10 records none.
            if (value > parameterModel.Max)
            {
                ErrorsContainer.SetErrors(() => Value, SafeString.Format(Resources.Resources.ParameterMaxValueIs, parameterModel.Max));
            }

            if (value < parameterModel.Min)
            {
                ErrorsContainer.SetErrors(() => Value, SafeString.Format(Resources.Resources.ParameterMinValueIs, parameterModel.Min));
            }
        }
    }
}
