namespace Sollemex.LegacyModule.User.ViewModel
{
    using System.ComponentModel;

    /// <summary>
    /// The user build in name.
    /// </summary>
    [TypeConverter(typeof(UserBuildInNameConverter))]
    public enum UserBuildInName
    {
        /// <summary>
        ///   The administrator.
        /// </summary>
        Administrator,

        /// <summary>
        ///   The guest.
        /// </summary>
        Guest,

        /// <summary>
        ///   The installer.
        /// </summary>
        Installer,

        /// <summary>
        ///   The everyone.
        /// </summary>
        Everyone,

        /// <summary>
        ///   The resident.
        /// </summary>
        Resident
    }
}
