using Selsatia.Sollemex.Resources;

using System.Globalization;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.User
{
    public class UserNameValidator : ValidationRule
    {
        /// <summary>
        /// Validates field to ensure not null or empty
        /// </summary>
        /// <param name="value">string to be evaluated</param>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A value that is not a string, such as null or a boxed number, converts to null here,
            // so it fails just like an empty name. Whitespace-only names pass.
            if (string.IsNullOrEmpty(value as string))
            {
                return new ValidationResult(false, Resources.Resources.UserNameEmpty);
            }
      
            return ValidationResult.ValidResult;
        }
    }
}
