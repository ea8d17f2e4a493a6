/*
 * Picks a data template for a parameter view model by its UiRepresentation string, using templates
 * assigned through the five properties. Items that are not IParameterViewModel get null.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.Parameter;

namespace Selsatia.Sollemex.Core.Ui.Parameter
{
    public class ParameterTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TextBoxTemplate { set; get; }
        public DataTemplate ComboboxTemplate { set; get; }
        public DataTemplate CheckboxTemplate { set; get; }
        public DataTemplate NumericTextBoxTemplate { set; get; }
        public DataTemplate ValidatableTextBoxTemplate { set; get; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var parameterModel = item as IParameterViewModel;
            if (parameterModel == null)
            {
                return null;
            }

            // Matching is exact and case-sensitive, so "Combobox", a null value or any unknown
            // string falls through to TextBoxTemplate.
            switch (parameterModel.UiRepresentation)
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

            return TextBoxTemplate;
        }
    }
}
