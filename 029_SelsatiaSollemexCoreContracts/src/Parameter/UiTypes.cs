namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>Provides access to the known parameter ui types.</summary>
    public class UiTypes
    {
        /// <summary>Indicates that this is a combobox parameter ui type.</summary>
        public const string Combobox = "combobox";

        /// <summary>Indicates that this is a checkbox parameter ui type.</summary>
        public const string Checkbox = "checkbox";

        /// <summary>Indicates that this is a numeric textbox parameter ui type.</summary>
        public const string NumericTextBox = "numericTextBox";

        /// <summary>Indicates that this is a variable textbox parameter ui type.</summary>
        public const string ValidatableTextBox = "validatableTextBox";

        /// <summary>Indicates that this is a textbox parameter ui type.</summary>
        public const string TextBox = "textBox";

        /// <summary>Indicates that this is a header parameter ui type.</summary>
        public const string Header = "header";

        /// <summary>Indicates that this is an expander parameter ui type.</summary>
        public const string Expander = "expander";
    }
}
