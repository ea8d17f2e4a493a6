/*
 * WPF validation rule for an email address field that returns distinct messages for an empty entry
 * and for a malformed one.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Sollemex.LegacyModule.Project.Validators
{
    public class EmailValidation : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Only an exact empty string takes the empty branch; any other value, null included,
            // goes to IsEmail.
            if (value as string != string.Empty)
            {
                if (ViewModel.EmailAddressViewModel.IsEmail((string) value))
                {
                    return ValidationResult.ValidResult;
                }
                return new ValidationResult(false,Sollemex.LegacyModule.Contracts.Properties.Resources.EmailAddressNotValid);
            }
            return new ValidationResult(false, Sollemex.LegacyModule.Contracts.Properties.Resources.EmailAddressEmpty);
        }
    }
}
