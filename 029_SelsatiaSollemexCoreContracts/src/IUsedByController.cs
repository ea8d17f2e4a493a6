namespace Selsatia.Sollemex.Core.Contracts
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using System.Collections.Generic;

    /// <summary>
    /// Finds objects that use, or are used by, a selected object, and where to navigate.
    /// </summary>
    public interface IUsedByController<T> where T : IServiceObject
    {
        /// <summary>
        /// Navigation target for the selected object.
        /// </summary>
        INavigationInformation GetNavigationInformation(T selectedObject);

        /// <exception cref="System.ArgumentNullException"><paramref name="selectedObject" /> is <see langword="null" />.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">repository has no load option for this Element</exception>
        /// <exception cref="System.InvalidOperationException">Unexpected EntityType: + Data.Elements.ToString()</exception>
        /// <exception cref="System.ArgumentNullException">right is null.</exception>
        /// <exception cref="System.ArgumentNullException">left is null.</exception>
        IEnumerable<IServiceObject> GetUsingObjects(T selectedObject, IRepository repository = null);

        /// <exception cref="System.ArgumentNullException"><paramref name="selectedObjects" /> is <see langword="null" />.</exception>
        /// <exception cref="System.ArgumentNullException">selectedObject is null</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">repository has no load option for this Element</exception>
        /// <exception cref="System.InvalidOperationException">Unexpected EntityType: + Data.Elements.ToString()</exception>
        /// <exception cref="System.ArgumentNullException">right is null.</exception>
        /// <exception cref="System.ArgumentNullException">left is null.</exception>
        IEnumerable<T> GetUsedObjects(IEnumerable<T> selectedObjects);
    }
}
