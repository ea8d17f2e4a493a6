/*
 * Edits a boolean parameter. Value copies ParameterBoolModel.Value at construction and whenever
 * the base calls UpdateValueProperty, and UpdateCommand writes it back to the model and calls the
 * base UpdateExecute only when the two differ. Model must be a ParameterBoolModel, because every
 * access casts it directly.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter;
using Selsatia.Sollemex.Universal;
using System;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions.Parameter
{
    public class ParameterBoolViewModel : ParameterViewModelBase
    {
        # region Constructor

        public ParameterBoolViewModel(IParameterHostModel parameterHostModel, IParameterModel model, IRepositoryFactory repositoryFactory,
            IRepresentationService representationService, Lazy<IPackageParameterHostModel> localizedPackageParameterHostModel)
            : base(parameterHostModel, model, repositoryFactory, representationService, localizedPackageParameterHostModel)
        {
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);

            Value = ((ParameterBoolModel)Model).Value;
        }

        # endregion

        #region Public properties

        public bool Value
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
        public override string ValueTooltip => null;

        #endregion

        # region Public methods

        /// <summary>
        /// Clears any error on Value, reloads Value from the model and raises its change
        /// notification once more.
        /// </summary>
        protected override void UpdateValueProperty()
        {
            ErrorsContainer.ClearErrors(() => Value);

            Value = ((ParameterBoolModel)Model).Value;

            OnPropertyChanged(() => Value);
        }

        /// <summary>
        /// Always allowed, since a boolean has no invalid state to check here.
        /// </summary>
        protected override bool CanUpdate(object param)
        {
            return true;
        }

        /// <summary>
        /// Toggling back to the stored value causes no model write and no UpdateExecute call.
        /// </summary>
        private void DoUpdateExecute(object obj)
        {
            if (((ParameterBoolModel)Model).Value != Value)
            {
                ((ParameterBoolModel)Model).Value = Value;
                UpdateExecute(obj);
            }
        }

        # endregion
    }
}
