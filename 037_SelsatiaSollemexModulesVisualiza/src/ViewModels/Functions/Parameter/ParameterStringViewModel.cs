/*
 * Edits a free-text parameter. Its Value is not validated in this class, so CanUpdate only
 * reflects whatever errors the shared container holds for Value. The update command copies a
 * changed Value into the model and saves through the base class. The model observer then reloads
 * both Value and the tooltip. The tooltip shows the current text itself, or nothing when the text
 * is empty or whitespace.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions.Parameter
{
    public class ParameterStringViewModel : ParameterViewModelBase
    {
        /// <summary>
        /// Typed reference to the model, cast once in the constructor and used by every member
        /// below.
        /// </summary>
        private readonly ParameterStringModel stringModel;

        public ParameterStringViewModel(IParameterHostModel parameterHostModel, IParameterModel model,
            IRepositoryFactory repositoryFactory, IRepresentationService representationService,
            Lazy<IPackageParameterHostModel> localizedParameterHostModel)
            : base(parameterHostModel, model, repositoryFactory, representationService, localizedParameterHostModel)

        {
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);
            stringModel = (ParameterStringModel) Model;
            Value = stringModel.Value;
        }

        public override string ValueTooltip => !string.IsNullOrWhiteSpace(Value) ? Value : null;

        public string Value
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
            }
        }

        protected override bool CanUpdate(object param)
        {
            return !ErrorsContainer.GetErrors(() => Value).Any();
        }

        protected override void UpdateValueProperty()
        {
            ErrorsContainer.ClearErrors(() => Value);
            Value = stringModel.Value;
            OnPropertyChanged(() => Value);
            // ValueTooltip is derived from Value and has no setter of its own, so its change is
            // announced explicitly.
            OnPropertyChanged(() => ValueTooltip);
        }

        private void DoUpdateExecute(object obj)
        {
            // String equality here is ordinal, so a change in letter case alone counts as a change
            // and is saved.
            if (stringModel.Value != Value)
            {
                stringModel.Value = Value;
                UpdateExecute(obj);
            }
        }

        [Obsolete]
        private string GetValueLocalization()
        {
            // Prefers the localized default value and falls back to the model's value. A localized
            // default that is only whitespace is not null, so it passes this step, and the check
            // below then replaces it with the model's value.
            string value = GetLocalizedParameter<IPackageParameterStringModel>(Model.Id,
                packageFunctionStringParameter => packageFunctionStringParameter.DefaultValue) ?? stringModel.Value;

            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            return stringModel.Value;
        }
    }
}
