/*
 * Presents one user group together with the collection of all users. The expanded state of its
 * general and member tabs lives in a view settings repository rather than in fields. Tab state is
 * read from and written to the repository on every access under fixed string keys, so it outlives
 * this instance and is shared with anything else that uses the same repository and keys. The
 * constructor seeds the general tab as expanded only when no value is stored yet. Any assignment
 * to IsRenaming forces the general tab open and the member tab closed.
 */
using System.Windows;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.ViewModel;
using Microsoft.Practices.Prism.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;
using IViewSettingsRepository = Selsatia.Sollemex.Core.Contracts.IViewSettingsRepository;

namespace Sollemex.LegacyModule.User.ViewModel
{
    /// <summary>
    /// This contains the view model for the details of a user group
    /// and the users that can be members of it.
    /// </summary>
    public class GroupDetailsViewModel : NotificationObject, IGroupDetailsViewModel
    {
        private readonly IGroupViewModel groupViewModel;

        private readonly IUserViewModelCollection userViewModelCollection;

        private bool isRenaming;

        private IViewSettingsRepository viewSettingsRepository;

        #region Constructors and Destructors

        public GroupDetailsViewModel(
            IGroupViewModel groupViewModel,
            IUserViewModelCollection userViewModelCollection,
            IViewSettingsRepository viewSettingsRepository)
        {
            this.groupViewModel = groupViewModel;
            this.userViewModelCollection = userViewModelCollection;
            this.viewSettingsRepository = viewSettingsRepository;
            // This key must match the literal used by IsGeneralTabExpanded; if the two differ, the
            // seeded default is written under a key the property never reads.
            const string GeneralTabViewSettingsKey = "GroupDetails.GeneralTab.Expanded";
            // Checking Contains first means a choice stored earlier is not overwritten by the
            // default each time a view model is built.
            if (!viewSettingsRepository.Contains(GeneralTabViewSettingsKey))
            {
                viewSettingsRepository.Set(GeneralTabViewSettingsKey, true);
            }
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        /// Gets the group.
        /// </summary>
        /// <value>
        /// The group.
        /// </value>
        public IGroupViewModel Group
        {
            get
            {
                return this.groupViewModel;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is renaming.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is renaming; otherwise, <c>false</c>.
        /// </value>
        public bool IsRenaming
        {
            get
            {
                return this.isRenaming;
            }

            set
            {
                this.isRenaming = value;
                // These run on every assignment, whether true or false. The general tab is opened
                // and the member tab collapsed, and each setter writes to the repository and
                // raises its own change notification before IsRenaming's notification.
                this.IsGeneralTabExpanded = true;
                this.IsMemberTabExpanded = false;
                this.RaisePropertyChanged(() => this.IsRenaming);
            }
        }

        public bool IsMemberTabExpanded
        {
            get
            {
                return viewSettingsRepository.Get<bool>("GroupDetails.UserTab.Expanded");
            }

            set
            {
                viewSettingsRepository.Set("GroupDetails.UserTab.Expanded", value);
                this.RaisePropertyChanged(() => this.IsMemberTabExpanded);
            }
        }

        public bool IsGeneralTabExpanded
        {
            get
            {
                return viewSettingsRepository.Get<bool>("GroupDetails.GeneralTab.Expanded");
            }

            set
            {
                viewSettingsRepository.Set("GroupDetails.GeneralTab.Expanded", value);
                this.RaisePropertyChanged(() => this.IsGeneralTabExpanded);
            }
        }

        /// <summary>
        /// Gets all users.
        /// </summary>
        /// <value>
        /// All users.
        /// </value>
        public IUserViewModelCollection AllUsers
        {
            get
            {
                return this.userViewModelCollection;
            }
        }

        #endregion Public Properties
    }
}
