using Selsatia.Sollemex.Core.Contracts.Parameter;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Views
{
    /// <summary>
    /// Class to get the responsible template for the ui representation for a parameter.
    /// </summary>
    public class ParameterTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Textbox template
        /// </summary>
        public DataTemplate TextBoxTemplate { get; set; }

        /// <summary>
        /// Combobox template
        /// </summary>
        public DataTemplate ComboboxTemplate { get; set; }

        /// <summary>
        /// Checkbox template
        /// </summary>
        public DataTemplate CheckboxTemplate { get; set; }

        /// <summary>
        /// Numeric textbox template
        /// </summary>
        public DataTemplate NumericTextBoxTemplate { get; set; }

        /// <summary>
        /// Validatable textbox template
        /// </summary>
        public DataTemplate ValidatableTextBoxTemplate { get; set; }

        /// <summary>
        /// Header template
        /// </summary>
        public DataTemplate HeaderTemplate { get; set; }

        /// <summary>
        /// Group template
        /// </summary>
        public DataTemplate GroupTemplate { get; set; }

        /// <inheritdoc/>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not parameter view models get no template, so WPF uses its default
            // presentation.
            if (!(item is IParameterViewModel element))
            {
                return null;
            }

            // These keys must match the strings returned by RepresentationService exactly; an
            // unknown or empty key uses the text box template.
            switch (element.UiRepresentation)
            {
                case "combobox":
                    return ComboboxTemplate;

                case "checkbox":
                    return CheckboxTemplate;

                case "numericTextBox":
                    return NumericTextBoxTemplate;

                case "validatableTextBox":
                    return ValidatableTextBoxTemplate;

                case "header":
                    return HeaderTemplate;

                case "expander":
                    return GroupTemplate;

                default:
                    // "textBox" and the empty representation both land here.
                    return TextBoxTemplate;
            }
        }
    }
}
