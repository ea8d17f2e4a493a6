/*
 * Rejects a user name that is null, empty or not a string, reporting the UserNameEmpty resource
 * text, and accepts any other string, including one made only of spaces.
 */
namespace Selsatia.Sollemex.Core.User.Validators
{
    using System.Globalization;
    using System.Windows.Controls;
    using Selsatia.Sollemex.Resources;

    public class UserNameValidator : ValidationRule
    {
        #region overrides
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string str = value as string;
            if (string.IsNullOrEmpty(str))
            {
                return new ValidationResult(false, Resources.UserNameEmpty);
            }

            return ValidationResult.ValidResult;
        }
        #endregion
    }
}
