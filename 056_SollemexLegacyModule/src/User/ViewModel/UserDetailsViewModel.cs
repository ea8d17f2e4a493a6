/*
 * Detail panel view model for one user. It exposes that user and stores the expanded state of the
 * General and Groups sections in a view-settings repository under fixed keys. It also lazily
 * builds the list of all groups, each of which finds the current user through User.Model. The
 * rename flag is a plain notifying property with no further logic here.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Models.Operations;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.ViewModel;

namespace Sollemex.LegacyModule.User.ViewModel
{
    public class UserDetailsViewModel : NotificationObject, IUserDetailsViewModel
    {
        /// <summary>
        /// Keys in the view-settings repository; the expanded states are kept there rather than in
        /// fields of this class.
        /// </summary>
        private const string GeneralTabSettingsKey = "UserDetails.GeneralTab.Expanded";

        private const string GroupsTabSettingsKey = "UserDetails.GroupTab.Expanded";

        private readonly IUserViewModel userViewModel;

        private readonly IServiceObjectReadOnlyCollection groupViewModelCollection;

        private readonly IViewSettingsRepository viewSettingsRepository;

        private readonly GroupViewModelCreator groupViewModelCreator;

        private bool isRenaming;

        private GroupViewModelCollection allGroups;

        public UserDetailsViewModel(IUserViewModel userViewModel, IServiceObjectReadOnlyCollection groupViewModelCollection, IViewSettingsRepository viewSettingsRepository, GroupViewModelCreator groupViewModelCreator)
        {
            this.viewSettingsRepository = viewSettingsRepository;
            this.groupViewModelCreator = groupViewModelCreator;
            this.userViewModel = userViewModel;

            this.groupViewModelCollection = groupViewModelCollection;

            // Only the General section gets a default, expanded, and only when no value is stored
            // yet, so a saved choice is kept.
            if (!this.viewSettingsRepository.Contains(GeneralTabSettingsKey))
            {
                this.viewSettingsRepository.Set(GeneralTabSettingsKey, true);
            }
        }

        public IUserViewModel User
        {
            get { return userViewModel; }
        }

        public bool IsGroupsTabExpanded
        {
            get { return viewSettingsRepository.Get<bool>(GroupsTabSettingsKey); }
            set
            {
                viewSettingsRepository.Set(GroupsTabSettingsKey, value);
                // The setter writes to the repository before notifying, so a binding that reads
                // the property again gets the stored value.
                RaisePropertyChanged(() => IsGroupsTabExpanded);
            }
        }

        public bool IsGeneralTabExpanded
        {
            get { return viewSettingsRepository.Get<bool>(GeneralTabSettingsKey); }
            set
            {
                viewSettingsRepository.Set(GeneralTabSettingsKey, value);
                RaisePropertyChanged(() => IsGeneralTabExpanded);
            }
        }

        public GroupViewModelCollection AllGroups
        {
            // Built once, on first read; the delegate reads User.Model each time it is called, and
            // a new GroupOperations instance is created for this collection.
            get { return allGroups ?? (allGroups = new GroupViewModelCollection(groupViewModelCollection as IDynamicModelCollection, () => User.Model, new GroupOperations(), groupViewModelCreator)); }
        }

        public bool IsRenaming
        {
            get { return isRenaming; }
            set
            {
                isRenaming = value;
                RaisePropertyChanged(() => IsRenaming);
            }
        }
    }
}
