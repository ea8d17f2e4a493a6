namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    ///     ViewModel interface to serve a GroupDetailsViewModel instance
    /// </summary>
    public interface IGroupDetailsViewModel
    {
        #region Public Properties

        /// <summary>
        ///     A Group of the system
        /// </summary>
        IGroupViewModel Group { get; }

        /// <summary>
        ///     Gets a value indicating whether [renaming].
        /// </summary>
        /// <value><c>true</c> if [renaming]; otherwise, <c>false</c>.</value>
        bool IsRenaming { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether ... the Member tab has been expanded.
        /// </summary>
        bool IsMemberTabExpanded { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether ... the General tab has been expanded.
        /// </summary>
        bool IsGeneralTabExpanded { get; set; }

        /// <summary>
        ///     Gets or sets all users collection.
        /// </summary>
        IUserViewModelCollection AllUsers { get; }
        #endregion
    }
}
