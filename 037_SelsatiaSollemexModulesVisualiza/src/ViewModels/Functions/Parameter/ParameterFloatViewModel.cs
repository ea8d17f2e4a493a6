/*
 * Edits a floating-point parameter whose double Value is validated on every assignment against the
 * model's Min, Max, Resolution and DecimalDigits. Any recorded error makes CanUpdate false. The
 * update command writes Value to the model only when it differs by more than 0.001, and then saves
 * through the base class. The unit text is resolved lazily from the localized package parameter,
 * with the model's own unit as fallback, and the tooltip states the allowed range.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Localization;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions.Parameter
{
    public class ParameterFloatViewModel : ParameterViewModelBase
    {
        private readonly Lazy<string> unit;

        public ParameterFloatViewModel(IParameterHostModel parameterHostModel, IParameterModel model,
            IRepositoryFactory repositoryFactory, IRepresentationService representationService, Lazy<IPackageParameterHostModel> localizedParameterHostModel)
            : base(parameterHostModel, model, repositoryFactory, representationService, localizedParameterHostModel)

        {
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);
            // Goes through the setter, so a stored value outside the model's rules shows an error
            // as soon as the editor is built.
            Value = ((ParameterFloatModel)Model).Value;

            unit = new Lazy<string>(() => GetLocalizedParameter<IPackageParameterFloatModel>(Model.Id,
                packageFunctionParameterModel => packageFunctionParameterModel.Unit) ?? ((ParameterFloatModel)Model).Unit);
        }

        public double Value
        {
            get { return Get<double>(); }
            set
            {
                Set(value);
                ValidateValue(value);
            }
        }

        public string Unit => unit.Value;
        /// <summary>
        /// For Min 0 and Max 10 this reads as the range resource text followed by '0..10'.
        /// </summary>
        public override string ValueTooltip => $"{Resources.Resources.ValueRangeMinimumMaximum} {((ParameterFloatModel)Model).Min}..{((ParameterFloatModel)Model).Max}";

        protected override bool CanUpdate(object param)
        {
            return !ErrorsContainer.GetErrors(() => Value).Any();
        }

        protected override void UpdateValueProperty()
        {
            ErrorsContainer.ClearErrors(() => Value);
            Value = ((ParameterFloatModel)Model).Value;
            OnPropertyChanged(() => Value);
        }

        private void DoUpdateExecute(object obj)
        {
            // Differences of 0.001 or less count as equal. With model value 1.0, a Value of 1.0005
            // writes and saves nothing, while 1.002 is written and saved.
            if (Math.Abs(((ParameterFloatModel)Model).Value - Value) > 0.001)
            {
                // ReSharper disable once PossibleNullReferenceException
                ((ParameterFloatModel) Model).Value = Value;
                UpdateExecute(obj);
            }
        }

        private void ValidateValue(double value)
        {
            // Cleared first, so errors from the previous value do not linger once a valid value is
            // entered.
            ErrorsContainer.ClearErrors(() => Value);
            ParameterFloatModel parameterModel = Model as ParameterFloatModel;

            // Both bounds are inclusive: a value equal to Min or Max passes these two checks.
            if (value > parameterModel.Max)
            {
                ErrorsContainer.SetErrors(() => Value, SafeString.Format(Resources.Resources.ParameterMaxValueIs, parameterModel.Max));
            }

            if (value < parameterModel.Min)
            {
                ErrorsContainer.SetErrors(() => Value, SafeString.Format(Resources.Resources.ParameterMinValueIs, parameterModel.Min));
            }

            if (!MatchesResolution(value, parameterModel.Resolution))
            {
                ErrorsContainer.SetErrors(() => Value, SafeString.Format(Resources.Resources.ParameterAllowedResolution, parameterModel.Resolution));
            }

            // Fails when the digit count from GetDecimalDigits is larger than the model's
            // DecimalDigits.
            if (value.GetDecimalDigits() > parameterModel.DecimalDigits)
            {
                ErrorsContainer.SetErrors(() => Value, SafeString.Format(Resources.Resources.ParameterAllowedDecimalDigits, parameterModel.DecimalDigits));
            }
        }

        private bool MatchesResolution(double value, double resolution)
        {
            // A resolution of zero accepts any value, and it also keeps the division below from
            // dividing by zero.
            if (resolution == 0.0)
            {
                return true;
            } 

            // Converted to decimal so the quotient is computed in base ten: 0.3 / 0.1 gives
            // exactly 3 and passes, while the same double division gives 2.9999999999999996. With
            // resolution 0.25, a value of 0.75 gives 3 and passes, and 0.8 gives 3.2 and fails.
            decimal shifter = (decimal)value / (decimal)resolution;

            return FloatExtensions.IsWholeNumber(shifter);
        }
    }
}
