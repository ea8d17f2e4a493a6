/*
 * Holds a password and its repeated entry for project password input, along with derived values:
 * whether the two entries match, and a strength level. Each setter raises change notices for the
 * properties derived from it, so bound views update together.
 */
using System;
using System.Linq.Expressions;
using Selsatia.Sollemex.Universal;
using Selsatia.BaseSystem.Helper;
using Selsatia.Sollemex.CustomControls;
using Microsoft.Practices.Prism.ViewModel;

namespace Sollemex.LegacyModule.Project.ViewModel
{
    public class ProjectPasswordViewModel : NotificationObject, IProjectPasswordViewModel
    {
        private PasswordPolicy selsatiaPasswordPolicy;
        private string repetitionPassword = string.Empty;
        private string password = string.Empty;

        public bool ArePasswordsEqual
        {
            // The static string.Equals does an ordinal, case-sensitive comparison, so "Abc" and
            // "abc" do not match. Two null entries count as equal.
            get { return string.Equals(this.Password, this.RepetitionPassword); }
        }

        public PasswordPolicy SelsatiaPasswordPolicy
        {
            get
            {
                // Created on the first read and then reused for the life of the view model.
                return this.selsatiaPasswordPolicy ?? (this.selsatiaPasswordPolicy = new PasswordPolicy());
            }
        }

        public int PasswordStrength
        {
            // Casts the security level returned for the current password to an int for binding.
            get { return (int)PasswordSecurity.GetPasswordSecurityLevel(this.Password); }
        }

        public string RepetitionPassword
        {
            get
            {
                return this.repetitionPassword;
            }

            set
            {
                this.repetitionPassword = value;
                this.RaisePropertyChanged(() => this.ArePasswordsEqual);
                this.RaisePropertyChanged(() => this.RepetitionPassword);
            }
        }

        public string Password
        {
            get
            {
                return this.password;
            }

            set
            {
                // Raises ArePasswordsEqual and PasswordStrength as well, because both are computed
                // from Password and have no fields of their own.
                this.password = value;
                this.RaisePropertyChanged(() => this.ArePasswordsEqual);
                this.RaisePropertyChanged(() => this.Password);
                this.RaisePropertyChanged(() => this.PasswordStrength);
            }
        }
    }
}
