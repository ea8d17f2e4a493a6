namespace Selsatia.Sollemex.Core.Ui.User
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.User.ViewModel;
    using Selsatia.Sollemex.Core.Ui.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Prism.Regions;

    /// <summary>
    /// User specific <see cref="IViewModelIncarnator{TViewModel,TModel}"/> implementation which
    /// ensures that the <see cref="IUserViewConfiguration"/> is configured correctly when entering a view model.
    /// The view model gets exited on navigating away.
    /// </summary>
    public class UserListViewModelIncarnator<TViewModel> : ViewModelIncarnatorBase<TViewModel> where TViewModel : class
    {
        // dependencies
        private readonly IUserViewConfiguration userViewConfiguration;
        /// <summary>
        /// Initialised on entry and detached on exit together with the list view model, so both
        /// follow the same navigation lifetime.
        /// </summary>
        private readonly IUserFunctionsListViewModel userFunctionsListViewModel;

        public UserListViewModelIncarnator(TViewModel viewModel,
            IUserViewConfiguration userViewConfiguration,
            IUserFunctionsListViewModel userFunctionsListViewModel)
        {
            ViewModel = viewModel;
            this.userViewConfiguration = userViewConfiguration;
            this.userFunctionsListViewModel = userFunctionsListViewModel;
        }

        /// <summary>
        /// The context parameter must be present and a string; the cast throws otherwise, and a
        /// missing key leaves the configuration scoped to null. Configure runs before the base call
        /// and Init so the view models read the new scope.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            // set the scope of the view config
            ((IViewConfiguration)this.userViewConfiguration).Configure((string)navigationContext.Parameters["context"]);

            // navigate to next
            base.OnNavigatedTo(navigationContext);

            // init on entering
            (this.ViewModel as IUserListViewModel)?.Init();
            // Null-conditional because the functions list view model may be absent; entering and
            // leaving then only touch the list view model.
            this.userFunctionsListViewModel?.Init();
        }

        /// <summary>
        /// Detach mirrors Init in OnNavigatedTo, so every entry is paired with one detach on
        /// leaving.
        /// </summary>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // navigate from
            base.OnNavigatedFrom(navigationContext);

            // detach on leaving
            (this.ViewModel as IDetachable)?.Detach();
            // Detached after the base call, in the reverse order of entry where Init follows it.
            this.userFunctionsListViewModel?.Detach();
        }
    }
}
