using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Keeps a view-model list in step with a model collection, creating view models for added
    /// models and dropping those whose model was removed.
    /// </summary>
    public class CollectionObserver<TModel, TViewModel> : CollectionObserverBase<TModel, TViewModel> where TModel : class where TViewModel : IViewModel
    {
        private readonly IViewModelCreator<TModel, TViewModel> creator;
        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionObserver{TModel,TViewModel}"/> class.
        /// </summary>
        /// <param name="publisher">The publisher.</param>
        /// <param name="subscriber">The subscriber.</param>
        /// <param name="creator">The creator.</param>
        public CollectionObserver(INotifyCollectionChanged publisher, ICollection<TViewModel> subscriber,
            IViewModelCreator<TModel, TViewModel> creator) : base(publisher, subscriber)
        {
            this.creator = creator;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CollectionObserver{TModel,TViewModel}"/> class.
        /// </summary>
        /// <param name="publisher">The publisher list store.</param>
        /// <param name="subscriber">The subscriber list store model.</param>
        /// <param name="creator">The creator.</param>
        /// <param name="weakCollectionChangeEventManagerProvider">The provider for the weak event manager. If 'null' the 'CollectionChangeEventManager' will be used.</param>
        public CollectionObserver(INotifyCollectionChanged publisher, ICollection<TViewModel> subscriber,
            IViewModelCreator<TModel, TViewModel> creator, IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider = null) 
            : base(publisher, subscriber, weakCollectionChangeEventManagerProvider)
        {
            this.creator = creator;
        }

        /// <summary>
        /// Remove the collections items that are in oldItems
        /// </summary>
        protected override void Remove(IEnumerable<TModel> oldItems)
        {
            IList<TViewModel> itemsToBeRemoved = new List<TViewModel>();
            // Copied so matched entries can be removed as they are found; each old item removes
            // one view model, so duplicates need as many old entries.
            ICollection<TModel> oldItemsList = oldItems.ToList();
            // Matches by each view model's wrapped model, using the model's equality.
            foreach (var gdsmodelbase in this.Subscriber)
            {
                TModel item = gdsmodelbase.GetModel<TModel>();
                if (oldItemsList.Contains(item))
                {
                    itemsToBeRemoved.Add(gdsmodelbase);
                    oldItemsList.Remove(item);
                }
            }

            // Collected first and removed afterwards, because removing from Subscriber while
            // enumerating it would throw.
            base.RemoveRange(itemsToBeRemoved);
        }

        /// <summary>
        /// Add the given items to the collection (convert to appropriate collection type).
        /// </summary>
        protected override void Add(IEnumerable<TModel> newItems)
        {
            // One new view model per added model, added as one batch.
            IList<TViewModel> itemsToBeAdded = newItems.Select(this.creator.Create).ToList();
            base.AddRange(itemsToBeAdded);
        }
    }
}
