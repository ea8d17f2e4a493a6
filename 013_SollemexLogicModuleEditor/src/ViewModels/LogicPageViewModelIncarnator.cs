/*
 * Creates and tears down a logic page's view model per navigation, inside an Autofac lifetime
 * scope for that page. On navigating to a page, it derives the project scope from the
 * ServiceObjectUri parameter and opens a child scope named after the page. It then registers that
 * scope in the root container, loads the page model from a repository and builds the view model
 * through a factory resolved from the page scope. On navigating away, it renames, disposes and
 * drops a diagram view model and disposes the page scope.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;

    using Autofac;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;

    using Sollemex.LogicModule.Editor.Models;

    using Prism.Regions;

    public class LogicPageViewModelIncarnator<TViewModel> : ViewModelIncarnatorBase<TViewModel>, ILogicPageViewModelIncarnator<TViewModel>, INotifyPropertyChanged
        where TViewModel : class
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ILifetimeScope rootScope;
        private ILifetimeScope pageScope;

        public LogicPageViewModelIncarnator(ILifetimeScope scope, IRepositoryFactory repositoryFactory)
        {
            this.rootScope = scope;
            this.repositoryFactory = repositoryFactory;
        }

        public override bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning false tells Prism not to reuse this instance for another navigation
            // request.
            return false;
        }

        [SuppressMessage("VisualStudio", "ReviewEmptyCatchClause:Review empty catch clause", Justification = "Lul.")]
        [SuppressMessage("VisualStudio", "RS0016:Add public types and members to the declared API", Justification = "OnNavigatedFrom is overridden.")]
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            base.OnNavigatedFrom(navigationContext);
            (this.ViewModel as INavigationAware)?.OnNavigatedFrom(navigationContext);
            if (!(this.ViewModel is ILogicDiagramViewModel viewModel))
            {
                return;
            }

            // The rename command runs before Dispose, while the view model is still intact; the
            // page scope is disposed last because the view model was resolved from it.
            viewModel.RenameLogicPagesCommand.Execute(null);
            viewModel.Dispose();
            this.ViewModel = null;
            try
            {
                this.pageScope.Dispose();
            }
            catch (Exception)
            {
            }
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext == null)
            {
                throw new ArgumentNullException(nameof(navigationContext), "The navigation is null when OnNavigatedTo is called;");
            }

            base.OnNavigatedTo(navigationContext);
            var objectUri = new IdObject((string)navigationContext.Parameters["ServiceObjectUri"], null);
            var entityScopeName = $"LogicEditor{objectUri.GetProjectId()}";
            // Resolves the scope registered for the project as "LogicEditor" followed by the
            // project id; the page scope becomes its child.
            var entityScope = this.rootScope.ResolveNamed<ILifetimeScope>(entityScopeName);
            var pageScopeName = $"LogicPage{objectUri.UriString}";
            this.pageScope = entityScope.BeginLifetimeScope(pageScopeName);
            var cb = new ContainerBuilder();
            // Registering the page scope under its name in the root container lets other code
            // resolve it by that name.
            cb.RegisterInstance(this.pageScope).Named<ILifetimeScope>(pageScopeName);
            var root = this.rootScope.ResolveNamed<Autofac.IContainer>("root");
            cb.Update(root);
            LogicPageModel objectModel;
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                objectModel = repository.GetById<LogicPageModel>(objectUri);
            }

            // When no page is found, the page scope stays open but no view model is created.
            if (objectModel == null)
            {
                return;
            }

            // Resolving the factory from the page scope means the view model gets its dependencies
            // from that scope.
            var factory = this.pageScope.Resolve<Func<LogicPageModel, TViewModel>>();
            this.ViewModel = factory(objectModel);
            (this.ViewModel as INavigationAware)?.OnNavigatedTo(navigationContext);
        }
    }
}
