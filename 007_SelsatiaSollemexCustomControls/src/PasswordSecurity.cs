/*
 * Rates password strength by counting four character classes and then checking length; the
 * instance method forwards to the static one so the rating is reachable through the interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.CustomControls
{
    public class PasswordSecurity : IPasswordSecurity
    {
        public static PasswordSecurityInformation GetPasswordSecurityLevel(string password)
        {
            if(string.IsNullOrEmpty(password))
                return PasswordSecurityInformation.noPassword;

            // Any character that is not an ASCII letter, a digit or one of the listed German
            // letters counts as a special character.
            var regex = new Regex("[^a-zA-Z0-9öäüß]");
            var list = new List<bool>
            {
                password.Any(char.IsLower),
                password.Any(char.IsUpper),
                password.Any(char.IsDigit),
                regex.IsMatch(password)
            };

            int count = list.Count(l => l.Equals(true));

            // All four classes are needed to rate above low: "Abcdef1!" (8 chars) is middle, a
            // 16-char variant of it is high, and "abcdefgh" is low.
            if ((count >= 4) && (password.Length >= 16))
            {
                return PasswordSecurityInformation.high;
            }
            
            if ((count >= 4) && (password.Length >= 8))
            {
                return PasswordSecurityInformation.middle;
            }

            return PasswordSecurityInformation.low;
        }

        public PasswordSecurityInformation CheckPassword(string password)
        {    
            return GetPasswordSecurityLevel(password);
        }
    }
}
