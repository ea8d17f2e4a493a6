using System.Globalization;
using System.Windows.Controls;
using Sollemex.LegacyModule.Contracts.Properties;

namespace Sollemex.LegacyModule.User.Validators
{
    /// <summary>
    /// Validate a user name for correctness (not null or empty)
    /// </summary>
    public class UserNameValidator : ValidationRule
    {
        /// <summary>
        /// When overridden in a derived class, performs validation checks
        /// on a value. 
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Windows.Controls.ValidationResult"/> object.
        /// 
        /// </returns>
        /// <param name="value">The value from the binding target to check.
        /// </param><param name="cultureInfo">The culture to use in this rule.
        /// </param>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A value that is not a string becomes null here and is reported as empty.
            string result = value as string;

            // Is result null or empty?
            if (string.IsNullOrEmpty(result))
            {
                // Only null and "" fail; a name made only of whitespace, such as "   ", is
                // accepted.
                return new ValidationResult(false, Resources.UserNameEmpty);
            }

            return ValidationResult.ValidResult;
        }
    }
}
