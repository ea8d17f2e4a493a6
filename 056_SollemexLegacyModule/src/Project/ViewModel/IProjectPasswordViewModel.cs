namespace Sollemex.LegacyModule.Project.ViewModel
{
    using Selsatia.Sollemex.Universal;
    using Selsatia.BaseSystem.Helper;

    /// <summary>
    /// The ProjectPasswordViewModel interface.
    /// </summary>
    public interface IProjectPasswordViewModel
    {
        #region Public Properties

        /// <summary>
        ///   Gets a value indicating whether are passwords equal.
        /// </summary>
        bool ArePasswordsEqual { get; }

        /// <summary>
        ///   Gets the password strength.
        /// </summary>
        int PasswordStrength { get; }

        /// <summary>
        ///   Gets the selsatia password policy.
        /// </summary>
        PasswordPolicy SelsatiaPasswordPolicy { get; }

        /// <summary>
        ///   Gets or sets the repetition password.
        /// </summary>
        string RepetitionPassword { get; set; }

        /// <summary>
        ///   Gets or sets the password.
        /// </summary>
        string Password { get; set; }

        #endregion
    }
}
