using System;
using LogicModule.ObjectModel.TypeSystem;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts.ValueEditors;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;

using LogicModule.ObjectModel.TypeSystem.Internal;

using Prism.Commands;

namespace Sollemex.LogicModule.Editor.ViewModels.ValueHolders
{
    /// <summary>
    /// A view model for enum ports.
    /// </summary>
    public class EnumValueHolder : ValueEditorBase, IValueHolder
    {
        private IEnumerable<KeyValuePair<string, string>> allowedValues;
        private string value;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumValueHolder"/> class.
        /// </summary>
        /// <param name="portViewModel">Backing item with information about the port.</param>
        /// <param name="dotNetType">Item with information about the .net type of the port.</param>
        public EnumValueHolder(ILogicPortViewModel portViewModel, Type dotNetType)
            : base(dotNetType, (Func<object>)(() => portViewModel.Model.Value), portViewModel.SetValue)
        {
            this.PortViewModel = portViewModel;
            this.SaveCommand = new DelegateCommand(this.ExecuteSave);
            this.SetValueFromModel(portViewModel.Model.Value);
        }

        /// <summary>
        /// Gets a collection of values that are allowed for the current port in key-value pairs, key representing "Accepted Value" and value the localized "Accpetable Value Description"
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> AllowedValues
        {
            get => this.allowedValues;
            set => this.SetProperty(ref this.allowedValues, value);
        }

        /// <inheritdoc />
        public ICommand SaveCommand { get; private set; }

        /// <inheritdoc/>
        public string Value
        {
            get => this.value;
            set => this.SetProperty(ref this.value, value);
        }

        /// <inheritdoc/>
        public IList<KeyValuePair<string, string>> TooltipLines => ValueHolderHelper.GetStandardTooltipLines(this.PortViewModel);
        /// <inheritdoc/>
        public string Name => this.PortViewModel.Name;

        /// <inheritdoc/>
        public ILogicPortViewModel PortViewModel { get; private set; }

        /// <inheritdoc />
        public void SetValueFromModel(object newValue)
        {
            // Allowed values are built once and reused; later changes of the port type's allowed
            // values are not picked up.
            if (this.allowedValues == null)
            {
                this.UpdateAllowedValues();
            }

            if (newValue == null)
            {
                // The backing field is set directly and the change is raised by hand, so
                // SetProperty's equality check cannot suppress the notification.
                this.value = null;
                this.ValueAsShortText = string.Empty;
                this.ValueAsLongText = string.Empty;
                this.RaisePropertyChanged(nameof(this.Value));
                return;
            }

            // Non-string values become null and therefore match no allowed key.
            string convertedValue = newValue as string;
            System.Collections.Generic.KeyValuePair<string, string>[] filteredAllowedValues = this.allowedValues.Where(p => p.Key.Equals(convertedValue)).ToArray();

            // An unknown value leaves Value null but still shows the raw value as text.
            if (!filteredAllowedValues.Any())
            {
                // this could happen for instance if the editableport's value is changed in the editor and contains an ill-defined value
                this.value = null;
                this.ValueAsShortText = TypeConversion.ConvertToString(newValue, CultureInfo.CurrentCulture);
            }
            else
            {
                // Value holds the allowed key, while the texts show its localized description.
                this.value = convertedValue; // done extra according to KISBUG-300
                this.ValueAsShortText = filteredAllowedValues.First().Value;
            }

            this.ValueAsLongText = this.ValueAsShortText;
            this.RaisePropertyChanged(nameof(this.Value));
        }

        private void ExecuteSave()
        {
            this.SetValueFunction(this.value);
        }

        private void UpdateAllowedValues()
        {
            // Throws InvalidCastException when the effective port type is not an EnumPortType.
            string[] values = ((EnumPortType)this.PortViewModel.EffectivePortType).AllowedValues.ToArray();
            string[] localizedValues = this.PortViewModel.Node.Model.NodeRuntime.Localize(
                CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,
                values);

            List<KeyValuePair<string, string>> newValues = new(localizedValues.Length);

            // Keys and descriptions are paired by index, so Localize must return one entry per
            // value in the same order.
            for (int i = 0; i < localizedValues.Length; i++)
            {
                newValues.Add(new KeyValuePair<string, string>(values[i], localizedValues[i]));
            }

            this.AllowedValues = newValues;
        }
    }
}
