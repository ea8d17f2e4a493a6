using System.Collections;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
    /// <summary>
    /// 	This collection should behave like a normal collection, it can be used everywhere a normal collection can be used, e.g. to add to a view.
    /// 	The difference of this collection to a normal one is the <see cref="ISynchronizedCollection"/> interface. This interface says that this collection should serve
    /// 	notifications to the collection given by the CollectionObserver. Use the that <see cref="CollectionExtensions"/> to get an easy access of that functionality.
    /// </summary>
    public class SyncronizedModelCollection : ModelCollection, ISynchronizedCollection<IServiceObject>
    {
        public SyncronizedModelCollection(IIdObject id, IEnumerable<IServiceObject> serviceObjects)
            : base(id, serviceObjects)
        {
        }

        #region Implementation of ISynchronizedCollection<ServiceObject>

        /// <summary>
        /// Only one observer is held, and SetObserver replaces it.
        /// </summary>
        private ICollectionObserver observer;

        public void SetObserver(ICollectionObserver newObserver)
        {
            this.observer = newObserver;
        }

        /// <summary>
        /// 	Use this to remove the observer completly
        /// </summary>
        public void Unregister()
        {
            // Throws NullReferenceException if SetObserver was never called or was given null.
            this.observer.Unregister();
        }

        #endregion
    }
}
