/*
 * Picks the data template for a parameter row from its UiRepresentation string, choosing among the
 * five templates set on its properties.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.Visualization.Views.Functions
{
    public class ParameterTemplateSelector : DataTemplateSelector
    {
        #region Properties

        public DataTemplate TextBoxTemplate { get; set; }

        public DataTemplate ComboboxTemplate { get; set; }

        public DataTemplate CheckboxTemplate { get; set; }

        public DataTemplate NumericTextBoxTemplate { get; set; }

        public DataTemplate ValidatableTextBoxTemplate { get; set; }

        #endregion

        #region Methods

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            IParameterViewModel parameterViewModel = item as IParameterViewModel;
            // Items that are not parameter view models get no template from this selector.
            if (parameterViewModel == null)
            {
                return null;
            }

            // Matching is exact and case-sensitive, so "ComboBox" would not hit the "combobox"
            // case.
            switch (parameterViewModel.UiRepresentation)
            {
                case "combobox":
                    return ComboboxTemplate;
                case "checkbox":
                    return CheckboxTemplate;
                case "numericTextBox":
                    return NumericTextBoxTemplate;
                case "validatableTextBox":
                    return ValidatableTextBoxTemplate;
            }

            // Any other value, including null, falls back to the plain text box template.
            return TextBoxTemplate;
        }

        #endregion
    }
}
