/*
 * Mirrors a model collection into a view-model collection through the add and remove hooks of the
 * base observer. The creator turns added models into view models, which are appended. Removed
 * models are matched to view models by Id and taken out.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Universal.Collections
{
    public class CollectionObserver<TModel, TViewModel> : CollectionObserverBase<TModel, TViewModel>
        where TViewModel : IViewModel
    {
        private readonly IViewModelCreator<TModel, TViewModel> creator;

        public CollectionObserver(INotifyCollectionChanged publisher, ICollection<TViewModel> subscriber,
            IViewModelCreator<TModel, TViewModel> creator)
            : base(publisher, subscriber)
        {
            this.creator = creator;
        }

        /// <summary>
        /// Calls that pass only three arguments bind to the constructor above, because C# prefers
        /// the overload that needs no default values.
        /// </summary>
        public CollectionObserver(INotifyCollectionChanged publisher, ICollection<TViewModel> subscriber,
            IViewModelCreator<TModel, TViewModel> creator, IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider = null)
            : base(publisher, subscriber, weakCollectionChangeEventManagerProvider)
        {
            this.creator = creator;
        }

        protected override void Add(IEnumerable<TModel> newItems)
        {
            foreach (var newObject in newItems)
            {
                TViewModel viewModel = creator.Create(newObject);
                Subscriber.Add(viewModel);
            }
        }

        protected override void Remove(IEnumerable<TModel> oldItems)
        {
            foreach (var oldItem in oldItems)
            {
                // Each model must be an IServiceObject or the cast throws. Only the first view
                // model with an equal Id is removed.
                TViewModel removeCandidate = Subscriber.FirstOrDefault(i => i.Id.Equals(((IServiceObject)oldItem).Id));
                Subscriber.Remove(removeCandidate);
            }
        }
    }
}
