/*
 * Builds the user management view model for the currently opened project and guards navigation to
 * it. The constructor reads the project's user access profile and device child collections, passes
 * them as a pair to the injected factory, and stores the result as ViewModel immediately. The
 * collections therefore come from whichever project is open when this object is constructed. On
 * navigation, the base class handles the request first, and navigation is then refused if no view
 * model exists.
 */
using System;
using System.Windows;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Navigation;
using Microsoft.Practices.Prism.Regions;
using Sollemex.LegacyModule.Contracts.WpfPresentation.Interfaces.Navigation;
using Selsatia.Sollemex.Core.Exceptions;
using Selsatia.Sollemex.ConfigurationServiceClient.Exceptions;
using Sollemex.LegacyModule.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LegacyModule.User
{
    public class UserManagementViewModelIncarnator
        : ViewModelIncarnatorBase<IUserManagementViewModel>, IUserManagementViewModelIncarnator
    {
        readonly Func<Tuple<IDynamicModelCollection, IDynamicModelCollection>, IUserManagementViewModel>
            createViewModel;

        private readonly ICurrentProjectProvider currentProjectProvider;

        #region Constructors and Destructors

        public UserManagementViewModelIncarnator(
            Func<Tuple<IDynamicModelCollection, IDynamicModelCollection>, IUserManagementViewModel> createViewModel,
            ICurrentProjectProvider currentProjectProvider)
        {
            this.createViewModel = createViewModel;
            this.currentProjectProvider = currentProjectProvider;
           
            // The as cast yields null when a child is not an IDynamicModelCollection, and that
            // null is passed to the factory unchanged.
            var userAccessProfileCollection =  (this.currentProjectProvider.GetCurrentOpenedProject().GetChildCollection(QualifiedName.UserAccessProfiles) as IDynamicModelCollection);
            var deviceCollection = (this.currentProjectProvider.GetCurrentOpenedProject().GetChildCollection(QualifiedName.Devices) as IDynamicModelCollection);

            // Tuple order matters to the factory: Item1 holds the user access profiles and Item2
            // holds the devices.
            ViewModel = this.createViewModel(new Tuple<IDynamicModelCollection, IDynamicModelCollection>(userAccessProfileCollection, deviceCollection));
        }

        #endregion

        #region implementation of INavigationAware

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            if (ViewModel == null)
            {
                // Thrown after the base handling, so whatever the base class did during navigation
                // has already run when a null ViewModel stops the navigation.
                throw new NavigationException();
            }
        }

        #endregion implementation of INavigationAware
    }
}
