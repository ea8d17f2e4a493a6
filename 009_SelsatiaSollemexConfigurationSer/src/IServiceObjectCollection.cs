using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    /// <summary>
    /// Writable collection whose change events can be buffered and raised later. AddRange and
    /// RemoveRange take lists so a group of changes causes fewer events.
    /// </summary>
    public interface IServiceObjectCollection
        : IServiceObjectReadOnlyCollection, IObservableCollection<IServiceObject>,
          IDeferredCollectionEventing<IServiceObject>, INotifyChangedEventDeferred
    {
        /// <summary>
        ///     <para>Adds a range.</para>
        /// </summary>
        /// <param name="serviceObjects">The IServiceObjects.</param>
        /// <remarks>
        ///     <para>Minimieren von Events.</para>
        /// </remarks>
        void AddRange(IList<IServiceObject> serviceObjects);

        /// <summary>
        ///     <para>Removes the range.</para>
        /// </summary>
        /// <param name="value">The IServiceObjects.</param>
        /// <remarks>
        ///     <para>Removes a range of items.</para>
        ///     <para>could be used to remove Urls</para>
        /// </remarks>
        void RemoveRange(IList<IServiceObject> value);
    }
}
