using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Interfaces.ViewModel
{
    /// <summary>
    /// Details of one user, with expansion state for the general and groups tabs and a renaming
    /// flag.
    /// </summary>
    public interface IUserDetailsViewModel : INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the searched user.
        /// </summary>
        IUserViewModel User { get; }

        /// <summary>
        /// Gets or sets a value indicating whether ... the General tab has been expanded.
        /// </summary>
        bool IsGeneralTabExpanded { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ... the Assigned Group tab has been expanded.
        /// </summary>
        bool IsGroupsTabExpanded { get; set; }

        /// <summary>
        /// Gets a value indicating whether [renaming].
        /// </summary>
        /// <value><c>true</c> if [renaming]; otherwise, <c>false</c>.</value>
        bool IsRenaming { get; set; }

        #endregion
    }
}
