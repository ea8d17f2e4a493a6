namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    using System;

    /// <summary>
    /// Provides capabilities to resolve model specific breadcrumb display names for the passed uri.
    /// </summary>
    public interface IBreadCrumbNameResolver
    {
        /// <summary>
        /// Checks if the name resolver can resolve the passed uri to display names.
        /// </summary>
        /// <param name="uri">The uri tho check.</param>
        /// <returns>True if uri can be resoleved.</returns>
        bool CanResolve(Uri uri);

        /// <summary>
        /// Gets the name which is associated to the passed uri.
        /// </summary>
        /// <param name="uri">The uri to get the name.</param>
        /// <returns>Returns the associated breadcrumb name.</returns>
        IBreadCrumbName GetName(Uri uri);
    }
}
