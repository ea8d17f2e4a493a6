/*
 * Presents an enumeration parameter as a fixed list of choices. Each choice pairs the model's raw
 * value with the label at the same index in the localized package parameter, or with the raw value
 * when no label is found. The list is built once, on first use. SelectedItem follows the model's
 * current value. Choosing an item and running the update command writes its raw value to the model
 * and saves, and the base class's observer then reselects the matching entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.Visualization.Parser.Functions.Parameter;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions.Parameter
{
    public class ParameterEnumViewModel : ParameterViewModelBase
    {
        /// <summary>
        /// Lazy, so the localized package data is read only when the choices are first needed.
        /// ToList fixes the items, so every lookup returns the same instances instead of new
        /// objects from a fresh run of the iterator.
        /// </summary>
        private readonly Lazy<IEnumerable<LocalizationKeyValuePair>> localizedValues;
        private LocalizationKeyValuePair selectedItem;

        public ParameterEnumViewModel(IParameterHostModel parameterHostModel, IParameterModel model, IRepositoryFactory repositoryFactory, IRepresentationService representationService, Lazy<IPackageParameterHostModel> localizedParameterHostModel)
            : base(parameterHostModel, model, repositoryFactory, representationService, localizedParameterHostModel)
        {
            UpdateCommand = new RelayCommand(DoUpdateExecute, CanUpdate);
            localizedValues = new Lazy<IEnumerable<LocalizationKeyValuePair>>(() => GetEnumLocalizations().ToList());
            SelectedItem = GetDefaultSelectedItem();
        }

        public LocalizationKeyValuePair SelectedItem
        {
            // Null is not kept: a read after a null assignment falls back to the entry matching
            // the model's value, which is itself null when no entry matches.
            get { return selectedItem ?? (selectedItem = GetDefaultSelectedItem()); }
            set
            {
                selectedItem = value;
                OnPropertyChanged(() => SelectedItem);
            }
        }

        public IEnumerable<LocalizationKeyValuePair> LocalizedValues => localizedValues.Value;

        public override string ValueTooltip => null;

        protected override bool CanUpdate(object param)
        {
            // Choices come from the fixed list, so no validation errors are tracked for this
            // editor.
            return true;
        }

        protected override void UpdateValueProperty()
        {
            SelectedItem = GetDefaultSelectedItem();
        }

        private void DoUpdateExecute(object obj)
        {
            // No selection or an unchanged value leaves the model untouched and saves nothing.
            if (SelectedItem != null && ((ParameterEnumModel)Model).Value != SelectedItem.Value)
            {
                // ReSharper disable once PossibleNullReferenceException
                ((ParameterEnumModel) Model).Value = SelectedItem.Value;
                UpdateExecute(obj);
            }
        }

        private LocalizationKeyValuePair GetDefaultSelectedItem()
        {
            // Matches by raw value, not by label; if raw values repeat, the first entry wins.
            return LocalizedValues.FirstOrDefault(lm => lm.Value == ((ParameterEnumModel)Model).Value);
        }

        private IEnumerable<LocalizationKeyValuePair> GetEnumLocalizations()
        {
            for (int currentParameter = 0; currentParameter < ((ParameterEnumModel)Model).Values.Length; currentParameter++)
            {
                string value = ((ParameterEnumModel) Model).Values.ElementAt(currentParameter);
                // The lambda runs inside GetLocalizedParameter before the loop advances, so it
                // reads the current index. For example, raw values {"A","B"} with localized values
                // {"Alpha","Beta"} give (0,"A","Alpha") and (1,"B","Beta").
                string label = GetLocalizedParameter<IPackageParameterEnumModel>(Model.Id,
                    packageFunctionEnumParameter => packageFunctionEnumParameter.Values.ElementAt(currentParameter)) ?? value;

                yield return new LocalizationKeyValuePair
                {
                    Index = currentParameter,
                    Value = value,
                    LocalizedValue = label,
                };
            }
        }
    }
}
