namespace Selsatia.Sollemex.Core.Navigation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;
    using Prism.Regions;

    /// <summary>
    /// Wrapper for the standard regionManager.
    /// </summary>
    public class RegionManagerWrapper : IRegionManagerWrapper, IRegionManager
    {
        /// <summary>
        /// Wraps the Prism region manager so that navigation errors surface as exceptions unless
        /// the caller passes its own callback.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(RegionManagerWrapper));

        /// <summary>
        /// Region manager.
        /// </summary>
        private readonly IRegionManager regionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegionManagerWrapper" /> class.
        /// </summary>
        /// <param name="manager">The region manager.</param>
        public RegionManagerWrapper(IRegionManager manager)
        {
            this.regionManager = manager;
        }

        /// <summary>
        /// Gets Regions.
        /// </summary>
        public IRegionCollection Regions => this.regionManager.Regions;

        /// <summary>
        /// Gets a region name from navigationContext or default region name.
        /// </summary>
        /// <param name="regionName">Region name.</param>
        /// <param name="navigationContext">Context on current navigation.</param>
        /// <param name="defaultValue">Default region name.</param>
        /// <returns>Region name from navigationContext or default region name.</returns>
        public string GetRegionName(string regionName, NavigationContext navigationContext, string defaultValue)
        {
            // Parameters are key/value pairs. When the key is missing, FirstOrDefault returns a
            // default pair whose value is null, so the default name is used.
            var regionNameEntry = navigationContext.Parameters.FirstOrDefault(m => m.Key == regionName);

            // The cast assumes the parameter value is a string; any other type throws
            // InvalidCastException.
            if (string.IsNullOrEmpty((string)regionNameEntry.Value))
            {
                return defaultValue;
            }

            return (string)regionNameEntry.Value;
        }

        /// <summary>
        /// Gets all active views of instances of type <typeparamref name="T"/> from the specified region.
        /// </summary>
        /// <typeparam name="T">Expected type of views.</typeparam>
        /// <param name="regionName">Name of region.</param>
        /// <returns>The active views of type <typeparamref name="T"/> from the specified region.</returns>
        public IEnumerable<T> GetActiveViews<T>(string regionName)
        {
            // Indexing the region collection with an unknown region name throws; it does not
            // return an empty sequence.
            return this.Regions[regionName].ActiveViews.OfType<T>();
        }

        /// <summary>
        /// Creates the region manager.
        /// </summary>
        /// <returns>creates a new regionmanager</returns>
        public IRegionManager CreateRegionManager()
        {
            // This returns the inner manager's scoped manager, not a wrapper, so navigation
            // through it bypasses this class's error callback.
            return this.regionManager.CreateRegionManager();
        }

        /// <summary>
        /// add view to specified region.
        /// </summary>
        /// <param name="regionName">name of the region.</param>
        /// <param name="view">view to add.</param>
        /// <returns>returns the regionmanager</returns>
        public IRegionManager AddToRegion(string regionName, object view)
        {
            this.regionManager.AddToRegion(regionName, view);
            // The inner manager is returned rather than this wrapper, so chained calls skip the
            // wrapper.
            return this.regionManager;
        }

        /// <summary>
        /// Registers a View/ViewModel Type with a region.
        /// </summary>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="viewType">Type of the view.</param>
        /// <returns>the the region manager</returns>
        public IRegionManager RegisterViewWithRegion(string regionName, Type viewType)
        {
            this.regionManager.RegisterViewWithRegion(regionName, viewType);
            // The inner manager is returned rather than this wrapper, so chained calls skip the
            // wrapper.
            return this.regionManager;
        }

        /// <summary>
        /// Registers a delegate which is used to return the View associated with a region.
        /// </summary>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="getContentDelegate">delegate who represents the content delegate.</param>
        /// <returns>the region manager</returns>
        public IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            this.regionManager.RegisterViewWithRegion(regionName, getContentDelegate);
            // The inner manager is returned rather than this wrapper, so chained calls skip the
            // wrapper.
            return this.regionManager;
        }

        /// <summary>
        /// Used to called within a region to perform navigation.
        /// </summary>
        /// <remarks>
        /// Each region has its own navigation context, since it is possible
        /// to have multiple active views within a region and each view
        /// may maintain it own navigation state.  Only one active view
        /// per region can process a navigation request at a time.
        ///
        /// Each new request to navigate to a view within a region will try to create
        /// a new view using the associated ViewType and inject it into the region.
        /// RequestNavigate will search for existing instances of the ViewType
        /// in the region and resolve the target which defaults to the CandidateNavigationTarget
        /// otherwise a new item is created.  Once found or created the view is activated within
        /// the Region and the IRegionNavigationService passed to each method of the caller's
        /// IRegionNavigationContentLoader instance.
        /// </remarks>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="source">source object.</param>
        /// <param name="navigationCallback">Method that is invoked after the navigation request was handled.</param>
        public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback)
        {
            // A null callback is swapped for one that turns a navigation error into an exception.
            // A caller's own callback must check the error itself.
            Action<NavigationResult> internalCallback = navigationCallback;
            if (internalCallback == null)
            {
                internalCallback = this.NavigationCallback;
            }

            this.regionManager.RequestNavigate(regionName, source, internalCallback);
        }

        /// <summary>
        /// Used to called within a region to perform navigation.
        /// </summary>
        /// <remarks>
        /// Each region has its own navigation context, since it is possible
        /// to have multiple active views within a region and each view
        /// may maintain it own navigation state.  Only one active view
        /// per region can process a navigation request at a time.
        ///
        /// Each new request to navigate to a view within a region will try to create
        /// a new view using the associated ViewType and inject it into the region.
        /// RequestNavigate will search for existing instances of the ViewType
        /// in the region and resolve the target which defaults to the CandidateNavigationTarget
        /// otherwise a new item is created.  Once found or created the view is activated within
        /// the Region and the IRegionNavigationService passed to each method of the caller's
        /// IRegionNavigationContentLoader instance.
        /// </remarks>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="source">source string.</param>
        /// <param name="navigationCallback">Method that is invoked after the navigation request was handled.</param>
        public void RequestNavigate(string regionName, string source, Action<NavigationResult> navigationCallback)
        {
            // A null callback is swapped for one that turns a navigation error into an exception.
            // A caller's own callback must check the error itself.
            var internalCallback = navigationCallback;
            if (internalCallback == null)
            {
                internalCallback = this.NavigationCallback;
            }

            this.regionManager.RequestNavigate(regionName, source, internalCallback);
        }

        /// <summary>
        /// Used to called within a region to perform navigation.
        /// </summary>
        /// <remarks>
        /// Each region has its own navigation context, since it is possible
        /// to have multiple active views within a region and each view
        /// may maintain it own navigation state.  Only one active view
        /// per region can process a navigation request at a time.
        ///
        /// Each new request to navigate to a view within a region will try to create
        /// a new view using the associated ViewType and inject it into the region.
        /// RequestNavigate will search for existing instances of the ViewType
        /// in the region and resolve the target which defaults to the CandidateNavigationTarget
        /// otherwise a new item is created.  Once found or created the view is activated within
        /// the Region and the IRegionNavigationService passed to each method of the caller's
        /// IRegionNavigationContentLoader instance.
        /// </remarks>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="source">navigation target.</param>
        public void RequestNavigate(string regionName, string source)
        {
            // This wrapper's error callback is passed, so a navigation error in this overload
            // surfaces as an exception.
            this.regionManager.RequestNavigate(regionName, source, this.NavigationCallback);
        }

        /// <summary>
        /// Used to called within a region to perform navigation.
        /// </summary>
        /// <remarks>
        /// Each region has its own navigation context, since it is possible
        /// to have multiple active views within a region and each view
        /// may maintain it own navigation state.  Only one active view
        /// per region can process a navigation request at a time.
        ///
        /// Each new request to navigate to a view within a region will try to create
        /// a new view using the associated ViewType and inject it into the region.
        /// RequestNavigate will search for existing instances of the ViewType
        /// in the region and resolve the target which defaults to the CandidateNavigationTarget
        /// otherwise a new item is created.  Once found or created the view is activated within
        /// the Region and the IRegionNavigationService passed to each method of the caller's
        /// IRegionNavigationContentLoader instance.
        /// </remarks>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="target">Navigation target path.</param>
        /// <param name="navigationCallback">Method that is invoked after the navigation request was handled.</param>
        /// <param name="navigationParameters">The navigation parameters type.</param>
        public void RequestNavigate(string regionName, Uri target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            // A null callback is swapped for one that turns a navigation error into an exception.
            // A caller's own callback must check the error itself.
            Action<NavigationResult> internalCallback = navigationCallback;
            if (internalCallback == null)
            {
                internalCallback = this.NavigationCallback;
            }

            this.regionManager.RequestNavigate(regionName, target, internalCallback, navigationParameters);
        }

        /// <summary>
        /// Used to called within a region to perform navigation.
        /// </summary>
        /// <remarks>
        /// Each region has its own navigation context, since it is possible
        /// to have multiple active views within a region and each view
        /// may maintain it own navigation state.  Only one active view
        /// per region can process a navigation request at a time.
        ///
        /// Each new request to navigate to a view within a region will try to create
        /// a new view using the associated ViewType and inject it into the region.
        /// RequestNavigate will search for existing instances of the ViewType
        /// in the region and resolve the target which defaults to the CandidateNavigationTarget
        /// otherwise a new item is created.  Once found or created the view is activated within
        /// the Region and the IRegionNavigationService passed to each method of the caller's
        /// IRegionNavigationContentLoader instance.
        /// </remarks>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="target">Navigation target path.</param>
        /// <param name="navigationCallback">Method that is invoked after the navigation request was handled.</param>
        /// <param name="navigationParameters">The navigation parameters type.</param>
        public void RequestNavigate(string regionName, string target, Action<NavigationResult> navigationCallback, NavigationParameters navigationParameters)
        {
            // A null callback is swapped for one that turns a navigation error into an exception.
            // A caller's own callback must check the error itself.
            Action<NavigationResult> internalCallback = navigationCallback;
            if (internalCallback == null)
            {
                internalCallback = this.NavigationCallback;
            }

            this.regionManager.RequestNavigate(regionName, target, internalCallback, navigationParameters);
        }

        /// <summary>
        /// Used to called within a region to perform navigation.
        /// </summary>
        /// <remarks>
        /// Each region has its own navigation context, since it is possible
        /// to have multiple active views within a region and each view
        /// may maintain it own navigation state.  Only one active view
        /// per region can process a navigation request at a time.
        ///
        /// Each new request to navigate to a view within a region will try to create
        /// a new view using the associated ViewType and inject it into the region.
        /// RequestNavigate will search for existing instances of the ViewType
        /// in the region and resolve the target which defaults to the CandidateNavigationTarget
        /// otherwise a new item is created.  Once found or created the view is activated within
        /// the Region and the IRegionNavigationService passed to each method of the caller's
        /// IRegionNavigationContentLoader instance.
        /// </remarks>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="target">Navigation target path.</param>
        /// <param name="navigationParameters">The navigation parameters type.</param>
        public void RequestNavigate(string regionName, Uri target, NavigationParameters navigationParameters)
        {
            // This wrapper's error callback is passed, so a navigation error in this overload
            // surfaces as an exception.
            this.regionManager.RequestNavigate(regionName, target, this.NavigationCallback, navigationParameters);
        }

        /// <summary>
        /// Used to called within a region to perform navigation.
        /// </summary>
        /// <remarks>
        /// Each region has its own navigation context, since it is possible
        /// to have multiple active views within a region and each view
        /// may maintain it own navigation state.  Only one active view
        /// per region can process a navigation request at a time.
        ///
        /// Each new request to navigate to a view within a region will try to create
        /// a new view using the associated ViewType and inject it into the region.
        /// RequestNavigate will search for existing instances of the ViewType
        /// in the region and resolve the target which defaults to the CandidateNavigationTarget
        /// otherwise a new item is created.  Once found or created the view is activated within
        /// the Region and the IRegionNavigationService passed to each method of the caller's
        /// IRegionNavigationContentLoader instance.
        /// </remarks>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="target">Navigation target path.</param>
        /// <param name="navigationParameters">The navigation parameters type.</param>
        public void RequestNavigate(string regionName, string target, NavigationParameters navigationParameters)
        {
            // This wrapper's error callback is passed, so a navigation error in this overload
            // surfaces as an exception.
            this.regionManager.RequestNavigate(regionName, target, this.NavigationCallback, navigationParameters);
        }

        /// <summary>
        /// Used to called within a region to perform navigation.
        /// </summary>
        /// <remarks>
        /// Each region has its own navigation context, since it is possible
        /// to have multiple active views within a region and each view
        /// may maintain it own navigation state.  Only one active view
        /// per region can process a navigation request at a time.
        ///
        /// Each new request to navigate to a view within a region will try to create
        /// a new view using the associated ViewType and inject it into the region.
        /// RequestNavigate will search for existing instances of the ViewType
        /// in the region and resolve the target which defaults to the CandidateNavigationTarget
        /// otherwise a new item is created.  Once found or created the view is activated within
        /// the Region and the IRegionNavigationService passed to each method of the caller's
        /// IRegionNavigationContentLoader instance.
        /// </remarks>
        /// <param name="regionName">Name of the region.</param>
        /// <param name="source">navigation target.</param>
        public void RequestNavigate(string regionName, Uri source)
        {
            // This wrapper's error callback is passed, so a navigation error in this overload
            // surfaces as an exception.
            this.regionManager.RequestNavigate(regionName, source, this.NavigationCallback);
        }

        /// <summary>
        /// The exception keeps the original error as its inner exception. A successful result
        /// returns quietly.
        /// </summary>
        private void NavigationCallback(NavigationResult result)
        {
            if (result.Error != null)
            {
                throw new NavigationException(result.Error.Message, result.Error);
            }
        }
    }
}
