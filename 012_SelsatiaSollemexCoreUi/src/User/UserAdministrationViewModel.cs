/*
 * Forwards navigation into the user administration area on to the user list view, passing along
 * the incoming id and parameters.
 */
namespace Selsatia.Sollemex.Core.Ui.User
{
    #region Using Directives

    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Prism.Regions;

    #endregion

    internal class UserAdministrationViewModel : ViewModelIncarnatorBase, IUserAdministrationViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        #region Constructors

        public UserAdministrationViewModel(INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        #endregion

        #region Public Methods

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            // Runs after base.OnNavigatedTo, so the base handling comes first. Parameters are
            // flattened to strings with ToString, so each value must be non-null, and ToDictionary
            // throws if a key repeats.
            this.navigationRequestPerformer.PerformNavigationWithParameters(
                ViewNames.UserListView, 
                "UserAdministrationRegion", 
                navigationContext.Uri.GetIdObject(), 
                true, 
                navigationContext.Parameters.ToDictionary(x => x.Key, x => x.Value.ToString()));
        }

        #endregion
    }
}
