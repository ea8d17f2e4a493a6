/*
 * Runs navigation requests through the navigation history and reports finished navigations on the
 * Prism event aggregator. The public methods validate the view name, build a request with
 * INavigationRequestCreator and hand it to ExecuteNavigationRequest. That method turns the request
 * into a history entry through the injected factory, records the entry, runs its callback and
 * publishes an event. MoveBackIntoHistoryTo skips all of this and invokes the callback of an
 * existing breadcrumb.
 */
namespace Selsatia.Sollemex.Core.Navigation
{
    using System;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;
    using Prism.Events;

    public class NavigationRequestPerformer : INavigationRequestPerformer
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(NavigationRequestPerformer));

        private readonly INavigationHistory navigationHistory;
        private readonly Func<INavigationRequest, INavigationHistoryEntry> createNavigationHistoryEntry;
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly IEventAggregator eventAggregator;

        public NavigationRequestPerformer(INavigationHistory navigationHistory, Func<INavigationRequest, INavigationHistoryEntry> createNavigationHistoryEntry, INavigationRequestCreator navigationRequestCreator, IEventAggregator eventAggregator)
        {
            this.createNavigationHistoryEntry = createNavigationHistoryEntry;
            this.navigationRequestCreator = navigationRequestCreator;
            this.navigationHistory = navigationHistory;
            this.eventAggregator = eventAggregator;
        }

        public void MoveBackIntoHistoryTo(string historyViewName)
        {
            // Takes the first breadcrumb whose URI text begins with the given name, using
            // culture-sensitive StartsWith. For example, "Knx" would also match an entry for
            // "KnxContainer".
            var catchedEntry = navigationHistory.BreadcrumbItems.FirstOrDefault(me => me.Entry.NavigationUri.OriginalString.StartsWith(historyViewName));
            // When no breadcrumb matches, nothing happens.
            catchedEntry?.CallbackAction.Invoke();
        }

        public void PerformNavigation(string viewName, string regionName, Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject modelUri = null, bool withoutBreadCrumbStep = false)
        {
            if (string.IsNullOrEmpty(viewName))
            {
                // An empty string also raises ArgumentNullException, not ArgumentException.
                throw new ArgumentNullException(nameof(viewName));
            }

            INavigationRequest request = navigationRequestCreator.CreateNavigationRequest(viewName, regionName, modelId: modelUri);

            this.ExecuteNavigationRequest(request, withoutBreadCrumbStep);
        }

        public void PerformNavigationWithParameters(string viewName, string regionName, Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject modelUri = null, bool withoutBreadCrumbStep = false, System.Collections.Generic.IDictionary<string, string> queryParameter = null)
        {
            if (string.IsNullOrEmpty(viewName))
            {
                throw new ArgumentNullException(nameof(viewName));
            }

            INavigationRequest request = navigationRequestCreator.CreateNavigationRequest(viewName, regionName, modelId: modelUri, queryParameter: queryParameter);

            this.ExecuteNavigationRequest(request, withoutBreadCrumbStep);
        }

        public void PerformNavigation(System.Collections.Generic.IEnumerable<INavigationRequest> navigationRequests)
        {
            foreach (var request in navigationRequests)
            {
                // Every request in the batch is recorded in history. An exception from one request
                // stops the rest, because ExecuteNavigationRequest rethrows.
                ExecuteNavigationRequest(request, false);
            }
        }

        private void ExecuteNavigationRequest(INavigationRequest navigationRequest, bool withoutBreadCrumbStep = false)
        {
            try
            {
                INavigationHistoryEntry entry = this.createNavigationHistoryEntry(navigationRequest);

                // An entry without a name drops the request silently: it is not recorded, no
                // callback runs and no event is published.
                if (entry.Name == null)
                {
                    return;
                }

                if (withoutBreadCrumbStep == false)
                {
                    // The entry is added before its callback runs, so the history already holds it
                    // during the navigation.
                    this.navigationHistory.Add(entry);
                }

                entry.ExecuteCallback();
                // The event fires only for requests that name a source, and only after the
                // callback returns without throwing.
                if (!string.IsNullOrEmpty(navigationRequest.NavigationSource))
                {
                    this.eventAggregator.GetEvent<NavigationPerformedEvent>().Publish(new NavigationPerformedEventArgs(navigationRequest.NavigationSource));
                }
            }
            catch (Exception exception)
            {
                Log.Error("Navigation request failed", exception);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }
    }
}
