/*
 * Manages the logic editor page view model across region navigation. On entry it opens an Autofac
 * lifetime scope named after the project taken from the ServiceObjectUri parameter, registers that
 * scope by name in the root container and resolves TViewModel from it. On exit it clears the view
 * from the middle region. Both directions write an entered or left marker to the first binding
 * error listener and forward the call to the view model before the base class.
 */
using System;
using System.Diagnostics;
using Autofac;
using Prism.Regions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Sollemex.LogicModule.Editor.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Sollemex.LogicModule.Editor.ViewModels
{
    /// <summary>
    /// Handles the Logic page view model.
    /// </summary>
    public class LogicPageManagementViewModelIncarnator<TViewModel> : ViewModelIncarnatorBase<TViewModel>, ILogicPageManagementViewModelIncarnator<TViewModel>
            where TViewModel : class, IDropTarget
    {
        private readonly ILifetimeScope rootScope;
        /// <summary>
        /// Child scope of rootScope for the current project. It is replaced, and the old one
        /// disposed, on each navigation to the page.
        /// </summary>
        private ILifetimeScope editorScope;
        private IRegionResetter regionResetter;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicPageManagementViewModelIncarnator{TViewModel}"/> class.
        /// </summary>
        public LogicPageManagementViewModelIncarnator(ILifetimeScope scope, IRegionResetter regionResetter)
        {
            this.regionResetter = regionResetter;
            this.rootScope = scope;
        }

        /// <summary>
        /// Is called when the The implementer has been navigated away to.
        /// </summary>
        /// <param name="navigationContext">The context for the navigation process.</param>
        public override void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Only the first BindingErrorListener found among the WPF data binding trace listeners
            // receives the marker. If none is registered, nothing is written.
            foreach (object traceListener in PresentationTraceSources.DataBindingSource.Listeners)
            {
                var log4NetTraceListener = traceListener as Selsatia.Sollemex.Core.BindingErrorListener;
                if (log4NetTraceListener != null)
                {
                    log4NetTraceListener.WriteLine(Resources.LogicModuleEditorLeaved);
                    break;
                }
            }

            // The view is removed from MiddleRegion before the view model and the base class are
            // notified.
            this.regionResetter.ClearViewFromRegion("logicpagemanagementview", "MiddleRegion");
            (this.ViewModel as ILogicPageManagementViewModel)?.OnNavigatedFrom(navigationContext);
            base.OnNavigatedFrom(navigationContext);
        }

        /// <summary>
        /// Is called when the The implementer has been navigated to.
        /// </summary>
        /// <param name="navigationContext">The context for the navigation process.</param>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext == null)
            {
                throw new ArgumentNullException("navigationContext");
            }

            foreach (object traceListener in PresentationTraceSources.DataBindingSource.Listeners)
            {
                var log4NetTraceListener = traceListener as Selsatia.Sollemex.Core.BindingErrorListener;
                if (log4NetTraceListener != null)
                {
                    log4NetTraceListener.WriteLine(Resources.LogicModuleEditorEntered);
                    break;
                }
            }

            // The parameter is cast directly to string, so a value of another type throws
            // InvalidCastException.
            IIdObject idObject = new IdObject((string)navigationContext.Parameters["ServiceObjectUri"], null);

            // For example, a project id of 42 gives LogicEditor42, which serves both as the scope
            // tag and as the registration name below.
            var scopeLifetimeName = "LogicEditor" + idObject.GetProjectId();
            // Each navigation disposes the previous scope before replacing it.
            this.editorScope?.Dispose();
            this.editorScope = this.rootScope.BeginLifetimeScope(scopeLifetimeName);

            var containerBuilder = new ContainerBuilder();
            // The new scope is registered as a named ILifetimeScope and merged into the container
            // resolved as root, so resolving that name yields the current editor scope.
            containerBuilder.RegisterInstance(this.editorScope).Named<ILifetimeScope>(scopeLifetimeName);

            var container = this.rootScope.ResolveNamed<IContainer>("root");
            containerBuilder.Update(container);

            // The view model is resolved from the fresh editor scope and assigned before the view
            // model and the base class are told of the navigation.
            this.ViewModel = this.editorScope.Resolve<TViewModel>();
            (this.ViewModel as ILogicPageManagementViewModel)?.OnNavigatedTo(navigationContext);
            base.OnNavigatedTo(navigationContext);
        }
    }
}
