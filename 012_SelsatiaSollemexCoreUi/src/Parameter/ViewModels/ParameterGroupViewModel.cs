/*
 * View model for a parameter group shown as an expander; it carries no editable value and only
 * exposes the group's Expanded state. The constructor hands everything to ParameterViewModelBase,
 * then requires the base's Model to be an IParameterGroupModel and throws InvalidCastException
 * otherwise. Update, value adoption and validation are inert: CanUpdate returns false, the two
 * overrides are empty, and the validation function accepts any text.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using System;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    /// <inheritdoc cref="IParameterGroupViewModel"/>
    public class ParameterGroupViewModel : ParameterViewModelBase
    {
        private readonly IParameterGroupModel groupModel;

        /// <inheritdoc cref="IParameterGroupViewModel"/>
        public ParameterGroupViewModel(IParameterHostBaseModel parameterHostModel,
                                       IParameterModel model,
                                       IParameterService parameterService,
                                       IRepresentationService representationService,
                                       Lazy<IPackageParameterHostBaseModel> localizedParameterHostModel,
                                       IPackageVariableResolver packageVariableResolver,
                                       Func<IDialogBase> messageDialogCreator,
                                       IPackageParameterFinder packageParameterFinder) : base(parameterHostModel, model, parameterService, representationService, localizedParameterHostModel, packageVariableResolver, messageDialogCreator, packageParameterFinder)
        {
            // Failing here, rather than on first use of Expanded, keeps groupModel non-null for
            // the object's whole lifetime.
            if (Model is IParameterGroupModel castedModel)
            {
                groupModel = castedModel;
            }
            else
            {
                throw new InvalidCastException($"'{Model.GetType().Name}' could not be casted into a GroupModel.");
            }
        }

        /// <inheritdoc cref="IParameterGroupViewModel"/>
        public string Value { get; set; } = string.Empty;

        /// <inheritdoc cref="IParameterGroupViewModel"/>
        public override string ValueTooltip => null;

        /// <inheritdoc cref="IParameterGroupViewModel"/>
        public Func<string, string> GetValidationResult
        {
            get
            {
                // Each get returns a function that yields the empty string for any input, null
                // included.
                return txt =>
                {
                    return string.Empty;
                };
            }
        }

        /// <inheritdoc cref="IParameterGroupViewModel"/>
        public bool Expanded
        {
            // Reads and writes go straight to the model, so view models wrapping the same group
            // model share one expanded state.
            get => groupModel.Expanded;
            set => groupModel.Expanded = value;
        }

        /// <inheritdoc cref="IParameterGroupViewModel"/>
        protected override void UpdateValueProperty()
        {
        }

        /// <inheritdoc cref="ParameterViewModelBase"/>
        protected override bool CanUpdate(object param)
        {
            return false;
        }

        /// <inheritdoc cref="ParameterViewModelBase"/>
        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
        }
    }
}
