/*
 * Edits an enumeration parameter. The model's Values array supplies the stored values, and display
 * names are looked up by parameter Id and position, falling back to the stored value. The
 * resulting list is built once, lazily. The selection is the first item whose StorageValue equals
 * the model's Value. The update command writes the selected storage value back into the model, a
 * model observer re-selects on outside changes, and AdoptValueForHosts sends the model's value to
 * other hosts through the parameter service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Ui.Parameter.Models;

using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    /// <summary>
    /// base implementation for the EnumEditor view model
    /// </summary>
    public class ParameterEnumViewModel : ParameterViewModelBase
    {
        /// <summary>
        /// Deferred and materialized with ToList, so the localization lookups run once, on first
        /// access.
        /// </summary>
        private readonly Lazy<IEnumerable<StorageAndDisplayListItemViewModel>> localizedValues;
        private readonly IParameterEnumModel castedModel;
        private StorageAndDisplayListItemViewModel selectedItem;

        /// <summary>
        /// creates an instance of <see cref="ParameterEnumViewModel" />, by setting the given model, the value and the update command
        /// </summary>
        /// <param name="parameterHostModel">The parameter host model.</param>
        /// <param name="model"></param>
        /// <param name="parameterService"></param>
        /// <param name="representationService"></param>
        /// <param name="localizedParameterHostModel"></param>
        /// <param name="packageVariableResolver">The package variable replacer.</param>
        /// <param name="messageDialogCreator"></param>
        /// <param name="packageParameterFinder"></param>
        public ParameterEnumViewModel(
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
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);

            localizedValues = new Lazy<IEnumerable<StorageAndDisplayListItemViewModel>>(() => GetEnumLocalizations().ToList());
            // Runs before the type check below. GetDefaultSelectedItem and the list builder cast
            // Model directly, so a model that is not an IParameterEnumModel throws
            // InvalidCastException from that cast.
            SelectedItem = GetDefaultSelectedItem();

            if (model is IParameterEnumModel enumModel)
            {
                castedModel = enumModel;
                CreateObservations();
            }
            else
            {
                throw new InvalidCastException("'" + Model.GetType().Name + "' could not be casted into a FloatModel.");
            }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public StorageAndDisplayListItemViewModel SelectedItem
        {
            // A null result, which occurs when the model's value matches no entry, is not cached,
            // so each read repeats the search.
            get => selectedItem ?? (selectedItem = GetDefaultSelectedItem());
            set
            {
                // SavedValue takes the model's string as it stands when the selection changes.
                SavedValue = Model.ValueString;
                selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// Gets the localized values.
        /// </summary>
        /// <value>The localized values.</value>
        public IEnumerable<StorageAndDisplayListItemViewModel> LocalizedValues => localizedValues.Value;

        public override string ValueTooltip => null;

        protected override bool CanUpdate(object param)
        {
            return true;
        }

        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
            // Sends the model's value, not the pending selection, to the given hosts.
            ActionMessage = ParameterService.UpdateParameterValue(hosts, Model, castedModel.Value, Model.Adoptable);
            OnNotification(new Universal.Types.NotifyActionPerformedEventArgs());
        }

        /// <summary>
        /// Replaces the user's pick with the entry matching the model's current value.
        /// </summary>
        protected override void UpdateValueProperty()
        {
            SelectedItem = GetDefaultSelectedItem();
        }

        private void CreateObservations()
        {
            // Watches the model's Value; a change re-runs UpdateValueProperty.
            PropertyObserverFactory.CreateStatic<IParameterEnumModel>(castedModel, () => castedModel.Value, (changedModel) =>
            {
                UpdateValueProperty();
            }).Register(this);
        }

        private void DoUpdateExecute(object obj)
        {
            // Nothing is written when no entry is selected, for example when the stored value
            // matches none of the entries.
            if (SelectedItem != null && ((IParameterEnumModel)Model).Value != SelectedItem.StorageValue)
            {
                // Only the two concrete model types receive the value. For any other
                // implementation the model is left as it was, yet UpdateExecute is still called.
                if (Model is GenericParameterEnumModel genericEnumModel)
                {
                    genericEnumModel.Value = SelectedItem.StorageValue;
                }
                else if (Model is ParameterEnumModel enumModel)
                {
                    enumModel.Value = SelectedItem.StorageValue;
                }

                UpdateExecute(obj);
            }
        }

        private StorageAndDisplayListItemViewModel GetDefaultSelectedItem()
        {
            // With duplicate storage values, the first entry in list order wins.
            return LocalizedValues.FirstOrDefault(lm => lm.StorageValue == ((IParameterEnumModel)Model).Value);
        }

        private IEnumerable<StorageAndDisplayListItemViewModel> GetEnumLocalizations()
        {
            // Position i of the model's Values pairs with position i of the localized parameter's
            // Values, so both must list entries in the same order. For example, Values [X, Y] with
            // a localized lookup that returns null for position 1 gives display values [localized
            // X, Y].
            for (var currentParameter = 0; currentParameter < ((IParameterEnumModel)Model).Values.Length; currentParameter++)
            {
                var storageValue = ((IParameterEnumModel)Model).Values.ElementAt(currentParameter);
                // When the lookup returns null, the display value falls back to the stored value.
                var displayValue = this.GetLocalizedParameterProperty<IPackageParameterEnumModel>(Model.Id, packageFunctionEnumParameter => packageFunctionEnumParameter.Values.ElementAt(currentParameter), storageValue) ?? storageValue;

                yield return new StorageAndDisplayListItemViewModel
                {
                    Index = currentParameter,
                    StorageValue = storageValue,
                    DisplayValue = displayValue
                };
            }
        }
    }
}
