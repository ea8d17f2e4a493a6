namespace Sollemex.LegacyModule.User.ViewModel
{
    using System.ComponentModel;

    /// <summary>
    /// The user group build-in name.
    /// </summary>
    [TypeConverter(typeof(UserGroupBuildInNameConverter))]
    public enum UserGroupBuildInName
    {
        /// <summary>
        ///   The administrators.
        /// </summary>
        Administrators,

        /// <summary>
        ///   The guests.
        /// </summary>
        Guests,

        /// <summary>
        ///   The installers.
        /// </summary>
        Installers,

        /// <summary>
        ///   The residents.
        /// </summary>
        Residents
    }
}
