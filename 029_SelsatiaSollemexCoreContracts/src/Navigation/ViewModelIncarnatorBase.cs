namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System;

    using Prism.Mvvm;
    using Prism.Regions;

    using Selsatia.Sollemex.Universal.Interfaces.Core;

    /// <summary>A mounting point for two way binding a view to a view model. 
    /// The most significant element of this is that it gets informed about navigations.</summary>
    public abstract class ViewModelIncarnatorBase : BindableBase, IViewModelIncarnator
    {
        /// <summary>The name of the view.</summary>
        private string viewName;

        /// <summary>The URI.</summary>
        private Uri uri;

        /// <summary>Determines whether this is the navigation target.</summary>
        /// <param name="navigationContext">The navigation context.</param>
        /// <returns>A <see cref="bool"/> indicating whether this is the navigation target.</returns>
        public virtual bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Never a target before the first navigation to it; after that it matches by view name
            // only, ignoring the query.
            return this.uri != null && this.viewName == navigationContext.Uri.GetViewName();
        }

        /// <summary>Called when the implementer has been navigated to.</summary>
        /// <param name="navigationContext">The navigation context.</param>
        public virtual void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Stores the URI so IsNavigationTarget can tell that this incarnator has been
            // navigated to.
            this.uri = navigationContext.Uri;
            // A null URI leaves both fields null, so this incarnator is not reused afterwards.
            this.viewName = navigationContext.Uri?.GetViewName();
        }

        /// <summary>Called when the implementer is no longer the navigation target.</summary>
        /// <param name="navigationContext">The navigation context.</param>
        public virtual void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }

    /// <summary>A mounting point for two way binding a view to a view model. 
    /// The most significant element of this is that it gets informed about navigations.</summary>
    /// <typeparam name="TViewModel">The type of the view model.</typeparam>
    public abstract class ViewModelIncarnatorBase<TViewModel> : ViewModelIncarnatorBase, IViewModelIncarnator<TViewModel>
        where TViewModel : class
    {
        /// <summary>The view model.</summary>
        private TViewModel viewModel;

        /// <summary>Gets the view model.</summary>
        /// <value>The view model.</value>
        public TViewModel ViewModel
        {
            get => this.viewModel;
            protected set
            {
                // Setting the view model notifies the binding, so the view rebinds to the new
                // model.
                this.viewModel = value;
                this.RaisePropertyChanged(() => this.ViewModel);
            }
        }
    }
}
