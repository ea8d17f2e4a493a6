/*
 * Edits a single-character parameter through a text box bound to the string property Value. Each
 * assignment stores the text first and then validates it, so an invalid entry stays visible with
 * an error attached, and that error makes CanUpdate false. Running the update command writes the
 * first character into the model and saves through the base class. The base class's model observer
 * then calls UpdateValueProperty, which pulls the model's text back.
 */
using System;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Localization;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions.Parameter
{
    public class ParameterCharViewModel : ParameterViewModelBase
    {
        public ParameterCharViewModel(IParameterHostModel parameterHostModel, IParameterModel model,
            IRepositoryFactory repositoryFactory, IRepresentationService representationService, Lazy<IPackageParameterHostModel> localizedParameterHostModel)
            : base(parameterHostModel, model, repositoryFactory, representationService, localizedParameterHostModel)

        {
            // Kept as text so the length check in ValidateValue can run; the setter validates this
            // initial model value as well.
            Value = ((ParameterCharModel)Model).Value.ToString(CultureInfo.CurrentCulture);
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);
        }

        public string Value
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
                ValidateValue(value);
            }
        }

        public override string ValueTooltip
        {
            get
            {
                return null;
            }
        }

        protected override void UpdateValueProperty()
        {
            ErrorsContainer.ClearErrors(() => Value);
            // Errors are cleared first, and the assignment then re-validates the model's own text.
            Value = Model.ValueString;
            OnPropertyChanged(() => Value);
        }

        protected override bool CanUpdate(object param)
        {
            return !ErrorsContainer.GetErrors(() => Value).Any();
        }

        private void DoUpdateExecute(object obj)
        {
            // Compares in text form; model 'x' and Value 'x' write nothing and save nothing.
            if (((ParameterCharModel)Model).Value.ToString(CultureInfo.CurrentCulture) != Value)
            {
                // ReSharper disable once PossibleNullReferenceException
                ((ParameterCharModel) Model).Value = Value.ToCharArray()[0];
                UpdateExecute(obj);
            }
        }

        private void ValidateValue(string value)
        {
            ErrorsContainer.ClearErrors(() => Value);
            // Exactly one character passes: '' and 'ab' both record the error, 'a' records none.
            if (value.ToCharArray().Count() != 1)
            {
                ErrorsContainer.SetErrors(() => Value, SafeString.Format("Value is not a valid Char"));
            }
        }
    }
}
