namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing
{
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;

    /// <summary>
    /// An observable collection whose Add(params) and Update change the items at once but buffer
    /// the collection change events until RaiseBufferedDeferredChangeEvents; the other changes raise
    /// at once as in any observable collection.
    /// </summary>
    public class DeferredEventingObservableCollection<T> : SelsatiaObservableCollection<T>, IDeferredEventingObservableCollection<T>
    {
        private readonly DeferredEventContainer<T> deferredEvents = new DeferredEventContainer<T>();

        public void Add(params T[] serviceObject)
        {
            foreach (var item in serviceObject)
            {
                this.Items.Add(item);
                this.deferredEvents.RegisterAdd(item);
            }
        }

        /// <summary>
        /// Makes the items those of the list: items not in the list are removed, new ones added.
        /// </summary>
        public void Update(IEnumerable<T> list)
        {
            var newItems = list.ToList();
            foreach (var item in this.Items.Where(item => !newItems.Contains(item)).ToList())
            {
                this.Items.Remove(item);
                this.deferredEvents.RegisterRemove(item);
            }

            this.Add(newItems.Where(item => !this.Items.Contains(item)).ToArray());
        }

        public void RaiseBufferedDeferredChangeEvents()
        {
            this.deferredEvents.RaiseEvents(this.OnCollectionChanged);
        }

        public void ClearBufferedDeferredChangeEvents()
        {
            this.deferredEvents.Clear();
        }

        public bool HasChanges()
        {
            return this.deferredEvents.AnyEvents();
        }
    }
}
