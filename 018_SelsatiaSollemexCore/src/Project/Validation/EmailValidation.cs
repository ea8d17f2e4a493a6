/*
 * WPF validation rule for e-mail input; the same pattern check is also available through the
 * static IsEmail.
 */
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Project.Validation
{
    public class EmailValidation : ValidationRule
    {
        public static bool IsEmail(string inputEmail)
        {
            bool isEmail = true;

            if (string.IsNullOrEmpty(inputEmail))
            {
                isEmail = false;
            }
            else
            {
                string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                                  @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                                  @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
                Regex re = new Regex(strRegex);
                if (!re.IsMatch(inputEmail))
                {
                    isEmail = false;
                }
            }

            return isEmail;
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // A null value passes this test because null is not an empty string. IsEmail then
            // rejects it, so null gives EmailAddressNotValid rather than EmailAddressEmpty.
            if (value as string != string.Empty)
            {
                if (IsEmail((string)value))
                {
                    return ValidationResult.ValidResult;
                }
                else
                {
                    return new ValidationResult(false, "EmailAddressNotValid");
                }
            }
            else
            {
                return new ValidationResult(false, "EmailAddressEmpty");
            }
        }
    }
}
