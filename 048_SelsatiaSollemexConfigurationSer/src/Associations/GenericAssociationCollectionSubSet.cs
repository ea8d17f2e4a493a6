/*
 * Keeps, for one source object, an association model for each object on the other side of the
 * links in a main association collection. Each model carries the link's sort index for that side
 * as SmartIndex. Models come from a delegate that the generic factory builds once. Each model is
 * stored as T under its AssociationId. The main collection is followed through add, remove and
 * reset notifications. As in the plain subset, Add and Remove buffer their events locally and
 * register this subset in the shared deferred buffer, while Clear raises Reset at once. Unlike the
 * plain subset, the initial fill calls AddAssociatedObject directly and buffers nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    /// <summary>
    ///     This is a subset of a MainAssociationCollection, that holds all association objects, that are associated with given
    ///     source Object.
    ///     The reference to the MainAssociationCollection is needed for events to stay in sync
    /// </summary>
    /// <typeparam name="T">The Type of the Association Object, e.g.: IfcControllerTypeModel</typeparam>
    public class GenericAssociationCollectionSubSet<T> : IObservableCollection<T>, IAssociationCollectionSubSet,
        IWeakEventListenerHost, INotifyChangedEventDeferred
        where T : class
    {
        private readonly IDictionary<IIdObject, T> associatedObjects = new Dictionary<IIdObject, T>();
        /// <summary>
        /// The model it returns is cast to IOrderedModel and to T, so the registered factory must
        /// produce objects that implement both.
        /// </summary>
        private readonly Func<IIdObject, T, IAssociationModel> createAssociationModel;
        private readonly IDeferredEventContainer deferredChangeEventing;
        private readonly DeferredEventContainer<T> deferredEventContainer = new DeferredEventContainer<T>();
        private readonly IdObject id;
        private readonly IIdObject sourceId;
        private readonly IRepositoryFactory repositoryFactory;

        public GenericAssociationCollectionSubSet(IAssociationModelCollection mainCollection, IIdObject sourceId, IGenericFactory genericFactory,
            IRepositoryFactory repositoryFactory, IDeferredEventContainer deferredEventBuffer)
        {
            // Same id scheme as the plain subset: main collection id, a dot, then the source id.
            id = new SubSetIdObject(sourceId.Id, mainCollection.ServiceObjectId);
            deferredChangeEventing = deferredEventBuffer;
            WeakEventListenerCollection = new WeakEventListenerCollection();
            this.sourceId = sourceId;
            this.repositoryFactory = repositoryFactory;
            createAssociationModel = genericFactory.Create<Func<IIdObject, T, IAssociationModel<T>>>();
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                foreach (IAssociationLink mainCollectionAssociationLink in mainCollection.ToList())
                    AddAssociatedObject(mainCollectionAssociationLink, repository);
            }

            var observer = new CollectionObserverFactory();
            observer.Observe(mainCollection)
                .OnChangeDo(HandleMainCollectionChange)
                .Register(this);
            // Clears any events left in the local buffer before the subset is first used.
            deferredEventContainer.Clear();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }

        public void Add(IAssociationLink item, IRepository repository)
        {
            // Null links and links already present are ignored.
            if (item != null && !associatedObjects.ContainsKey(item.Id))
            {
                // AddAssociatedObject has already stored the model; only the event is recorded
                // here.
                T associatedObject = AddAssociatedObject(item, repository);
                if (associatedObject != null)
                {
                    deferredEventContainer.RegisterAdd(associatedObject);
                    deferredChangeEventing.Add(id, this);
                }
            }
        }

        public bool Remove(IAssociationLink item)
        {
            T removedObject = null;
            bool success = false;
            // An unknown link returns false and buffers nothing.
            if (associatedObjects.ContainsKey(item.Id))
            {
                removedObject = associatedObjects[item.Id];
                success = associatedObjects.Remove(item.Id);
                if (success)
                {
                    deferredEventContainer.RegisterRemove(removedObject);
                    deferredChangeEventing.Add(id, this);
                }
            }

            return success;
        }

        /// <summary>
        /// Unlike Clear, this keeps buffered events and raises nothing.
        /// </summary>
        public void ClearWithoutNotification()
        {
            associatedObjects.Clear();
        }

        public void Clear()
        {
            associatedObjects.Clear();
            // Pending events are dropped because the Reset below supersedes them.
            deferredEventContainer.Clear();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return associatedObjects.Values.GetEnumerator();
        }

        public void RaiseBufferedDeferredChangeEvents()
        {
            deferredEventContainer.RaiseEvents(OnCollectionChanged);
        }

        public void ClearBufferedDeferredChangeEvents()
        {
            deferredEventContainer.Clear();
        }

        public bool HasChanges()
        {
            return deferredEventContainer.AnyEvents();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private T AddAssociatedObject(IAssociationLink item, IRepository repository)
        {
            // A null result means nothing is stored, and AddAssociatedObject returns null.
            T associatedObject = item.GetOtherAssociation<T>(sourceId, repository);
            if (associatedObject != null)
            {
                IAssociationModel model =
                    createAssociationModel(item.Id, associatedObject);
                ((IOrderedModel)model).SmartIndex = item.GetOtherSortIndex(sourceId);
                // Stored under the model's AssociationId, while Add and Remove check presence with
                // the link's Id.
                associatedObjects.Add(model.AssociationId, (T)model);
                // Returns the model, not the raw object, so buffered events and enumeration expose
                // models.
                return (T)model;
            }

            return null;
        }

        private void HandleMainCollectionChange(NotifyCollectionChangedEventArgs obj)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    using (IRepository repository = repositoryFactory.CreateRepository())
                    {
                        // One repository serves every link in the notification.
                        foreach (var newIAssociationLink in obj.NewItems.OfType<IAssociationLink>())
                            Add(newIAssociationLink, repository);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    obj.OldItems.OfType<IAssociationLink>().ForEach(item =>
                    {
                        Remove(item);
                    });
                    break;
                case NotifyCollectionChangedAction.Reset:
                    Clear();
                    break;
                // Replace and Move notifications leave the subset unchanged.
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }
    }
}
