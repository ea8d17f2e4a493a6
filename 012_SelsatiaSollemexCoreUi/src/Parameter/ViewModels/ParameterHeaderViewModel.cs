/*
 * Shows a header row among parameter view models. It requires the model to be a header model and
 * exposes only that model's separator flag. Editing is switched off: updates are refused, and the
 * value hooks of the base class are overridden to do nothing. The string value is held locally and
 * validation accepts any text.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using System;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    public class ParameterHeaderViewModel : ParameterViewModelBase
    {
        #region Fields

        private readonly IParameterHeaderModel headerModel;

        #endregion Fields

        #region Constructors

        public ParameterHeaderViewModel(IParameterHostBaseModel parameterHostModel,
                                        IParameterModel model,
                                        IParameterService parameterService,
                                        IRepresentationService representationService,
                                        Lazy<IPackageParameterHostBaseModel> localizedParameterHostModel,
                                        IPackageVariableResolver packageVariableResolver,
                                        Func<IDialogBase> messageDialogCreator,
                                        IPackageParameterFinder packageParameterFinder)
            : base(parameterHostModel,
                   model,
                   parameterService,
                   representationService,
                   localizedParameterHostModel,
                   packageVariableResolver,
                   messageDialogCreator,
                   packageParameterFinder)
        {
            // The Model property of the base class must be a header model. Any other model type
            // throws InvalidCastException, so only header models may be routed to this view model.
            if (Model is IParameterHeaderModel headerModel)
                this.headerModel = headerModel;
            else
                throw new InvalidCastException($"'{Model.GetType().Name}' could not be casted into a HeaderModel.");
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// This is a standalone auto-property that starts empty. It is not read from or written to
        /// the model.
        /// </summary>
        public string Value { get; set; } = string.Empty;

        public override string ValueTooltip => null;

        /// <summary>
        /// This validator returns an empty string for every input, so any text counts as valid.
        /// </summary>
        public Func<string, string> GetValidationResult => txt => string.Empty;

        public bool Separator => headerModel.Separator;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returning false refuses every update request, whatever the parameter.
        /// </summary>
        protected override bool CanUpdate(object param) => false;

        /// <summary>
        /// The body is empty, so a header passes no value on to any host.
        /// </summary>
        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
        }

        /// <summary>
        /// The body is empty, so the value property is never refreshed from the model.
        /// </summary>
        protected override void UpdateValueProperty()
        {
        }

        #endregion Methods
    }
}
