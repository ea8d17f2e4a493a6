/*
 * Creates a help browser inside a Decorator when a view becomes visible with a matching
 * DataContext, and disposes it when the view is hidden. The help address comes from an expression
 * that is evaluated on demand. A property observer on the host object calls UpdateHelpPath, so a
 * later change of that value re-points the existing browser. The only entry point is the view's
 * IsVisibleChanged event, wired in the constructor.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>Provides a Help Browser in a Browser Container (Decorator) depending on the visibility of the view and its dataContext</summary>
    public class SelsatiaWebBrowserHelpProvider : IWeakEventListenerHost
    {
        private readonly IHelpProvider helpProvider;
        private readonly FrameworkElement view;
        private readonly Decorator browserContainer;
        /// <summary>
        /// Used both to compute the help path and, together with getHelpPathHost, to tell the
        /// property observer which property to watch.
        /// </summary>
        private readonly Expression<Func<object>> getHelpPathExpression;
        
        /// <summary>
        /// Decides whether the view's current DataContext should get a help browser at all.
        /// </summary>
        private readonly Predicate<object> dataContextCondition;
        private readonly Func<INotifyPropertyChanged> getHelpPathHost;

        /// <summary>
        /// SelsatiaWebBrowserHelpProvider constructor
        /// </summary>
        public SelsatiaWebBrowserHelpProvider(IHelpProvider helpProvider,
            FrameworkElement view, Decorator browserContainer,
            Predicate<object> dataContextCondition,
            Func<INotifyPropertyChanged> getHelpPathHost,
            Expression<Func<object>> getHelpPathExpression)
        {
            this.helpProvider = helpProvider;
            this.view = view;
            this.browserContainer = browserContainer;
            this.getHelpPathExpression = getHelpPathExpression;
            
            this.dataContextCondition = dataContextCondition;
            this.getHelpPathHost = getHelpPathHost;

            // The view's event holds a reference to this instance, so the instance stays alive as
            // long as the view does.
            view.IsVisibleChanged += OnVisibiltyChanged;
        }

        private void OnVisibiltyChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A browser is created only when the container is empty. The else branch runs in every
            // other case, including a visible view whose container already has a child, and
            // removes and disposes any SelsatiaWebBrowser it finds there.
            if (view.IsVisible && dataContextCondition(view.DataContext) && browserContainer.Child == null)
            {
                // The expression is compiled anew on each call; a result that is null or not a
                // string creates no browser.
                var getHelpPath = getHelpPathExpression.Compile();
                if (getHelpPath != null)
                {
                    var helpPath = getHelpPath() as string;
                    if (helpPath != null)
                    {
                        var hostObject = getHelpPathHost();
                        if (hostObject != null)
                        {
                            PropertyObserverFactory.CreateStatic(hostObject, getHelpPathExpression,
                                    UpdateHelpPath, false)
                                .Register(this);
                        }

                        var browser = new SelsatiaWebBrowser
                        {
                            Address = helpPath
                        };
                        browserContainer.Child = browser;

                        var helpBrowserRequest = helpProvider.CreateHelpBrowserRequest();
                        if (helpBrowserRequest != null)
                        {
                            // The request object is exposed to page script under its type's short
                            // name; the true argument requests asynchronous binding.
                            browser.JavascriptObjectRepository.Register(
                                helpBrowserRequest.GetType().Name,
                                helpBrowserRequest,
                                true);
                        }
                    }
                }
            }
            else
            {
                var browser = browserContainer.Child as SelsatiaWebBrowser;
                if (browser != null)
                {
                    // The browser is detached before Dispose, so the container never holds a
                    // disposed control.
                    browserContainer.Child = null;
                    browser.Dispose();
                }
            }
        }

        private void UpdateHelpPath(INotifyPropertyChanged obj)
        {
            // Changes made while the view is hidden or its DataContext does not match are ignored;
            // the current path is read again when the next browser is created. The obj argument is
            // unused, and the value is re-read through the expression.
            if (view.IsVisible && dataContextCondition(view.DataContext))
            {
                var browser = browserContainer.Child as SelsatiaWebBrowser;
                if (browser != null)
                {
                    var getHelpPath = getHelpPathExpression.Compile();
                    if (getHelpPath != null)
                    {
                        var helpPath = getHelpPath() as string;
                        if (helpPath != null)
                        {
                            browser.Address = helpPath;
                        }
                    }
                }
            }
        }
        
        /// <summary>Collection of the registered weak event listeners</summary>
        public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();
    }
}
