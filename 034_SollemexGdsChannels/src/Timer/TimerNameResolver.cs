namespace Sollemex.GdsChannels.Timer
{
    using System;

    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Navigation;

    using Sollemex.GdsChannels.Properties;

    /// <summary>
    /// Resolves the breadcrumb name of the timer container.
    /// </summary>
    public class TimerNameResolver : IBreadCrumbNameResolver
    {
        #region Public Methods and Operators

        /// <summary>
        /// Determines whether this <see cref="IBreadCrumbNameResolver" /> can resolve the specified URI.
        /// </summary>
        /// <param name="uri">
        /// The uri.
        /// </param>
        /// <returns>
        /// Value indicating whether this instance can resolve the specified URI. 
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <code>null</code> if uri is null 
        /// </exception>
        public bool CanResolve(Uri uri)
        {
            // A null URI is rejected here, unlike the name lookup, which returns null for URIs it
            // does not handle.
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            // A plain substring test on the whole URI text, so any URI containing "TimerContainer"
            // anywhere, including in a query or a longer segment name, counts as a timer URI.
            return uri.ToString().Contains("TimerContainer");
        }

        /// <summary>
        /// Gets the name which should be displayed in the breadcrumb.
        /// </summary>
        /// <param name="uri">
        /// The uri.
        /// </param>
        /// <returns>
        /// Value indicating the name for the breadcrumb.
        ///   </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <code>null</code> if uri is null
        /// </exception>
        public IBreadCrumbName GetName(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }

            // Repeats the CanResolve test so a direct call with another URI gets null instead of
            // the timer name.
            if (!uri.ToString().Contains("TimerContainer"))
            {
                return null;
            }

            // The breadcrumb name is a fixed resource string and does not depend on the rest of
            // the URI.
            return new StaticBreadCrumbName(Resources.TimerContainer);
        }

        #endregion
    }
}
