/*
 * Edits an unsigned integer parameter whose uint Value is validated on every assignment against
 * the model's inclusive Min and Max. Any recorded error disables the update command through
 * CanUpdate. Running the command writes a changed value into the model and saves through the base
 * class. The base class's model observer then calls UpdateValueProperty to reload Value and clear
 * stale errors. The unit text is looked up lazily, with the model's own unit used when no
 * localized one exists.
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
    public class ParameterUIntViewModel : ParameterViewModelBase
    {
        private readonly Lazy<string> unit;

        public ParameterUIntViewModel(IParameterHostModel parameterHostModel, IParameterModel model,
            IRepositoryFactory repositoryFactory, IRepresentationService representationService, Lazy<IPackageParameterHostModel> localizedParameterHostModel)
            : base(parameterHostModel, model, repositoryFactory, representationService, localizedParameterHostModel)

        {
            // Goes through the setter, so the stored model value is range-checked when the editor
            // is built.
            Value = ((ParameterUIntModel)Model).Value;
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);
            // Resolved on the first read of Unit and reused after that.
            unit = new Lazy<string>(() => GetLocalizedParameter<IPackageParameterUIntegerModel>(Model.Id,
                packageFunctionIntegerParameter => packageFunctionIntegerParameter.Unit) ?? ((ParameterUIntModel)Model).Unit);
        }

        public uint Value
        {
            get { return Get<uint>(); }
            set
            {
                Set(value);
                ValidateValue(value);
            }
        }

        public string Unit => unit.Value;
        /// <summary>
        /// For Min 1 and Max 100 this reads as the range resource text followed by '1..100'.
        /// </summary>
        public override string ValueTooltip => $"{Resources.Resources.ValueRangeMinimumMaximum} {((ParameterUIntModel)Model).Min}..{((ParameterUIntModel)Model).Max}";

        protected override bool CanUpdate(object param)
        {
            return !ErrorsContainer.GetErrors(() => Value).Any();
        }

        protected override void UpdateValueProperty()
        {
            ErrorsContainer.ClearErrors(() => Value);
            // Errors are cleared first, and the assignment then re-validates the model's value.
            Value = ((ParameterUIntModel)Model).Value;
            OnPropertyChanged(() => Value);
        }

        private void DoUpdateExecute(object obj)
        {
            // Equal values skip both the model write and the save.
            if (((ParameterUIntModel)Model).Value != Value)
            {
                // ReSharper disable once PossibleNullReferenceException
                ((ParameterUIntModel) Model).Value = Value;
                UpdateExecute(obj);
            }
        }

        private void ValidateValue(uint value)
        {
            ErrorsContainer.ClearErrors(() => Value);
            ParameterUIntModel parameterModel = Model as ParameterUIntModel;

            // A uint cannot be negative, so a Min of 0 never fails. With Min 1 and Max 100, a
            // value of 0 records the minimum message, 101 records the maximum message, and 100
            // records none.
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
