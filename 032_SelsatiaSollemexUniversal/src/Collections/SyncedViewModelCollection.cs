using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Collections
{
    /// <summary>
    /// Represents a one-way synchronized ViewModelCollection using WeakEvents
    /// </summary>
    /// <typeparam name="TModel">The items in the model-collection. They act as source for the synchronized collection</typeparam>
    /// <typeparam name="TViewModel">The viewmodel-items in the synchronized collection</typeparam>
    /// <remarks>
    /// This collection should be explicit disposed using the Dispose-Method. 
    /// When the synchronized collection gets disposed the conting viewmodel-items will be disposed as well, so make sure only ViewModels are possible as viewmodel-item (use a where constraint)
    /// It can be quite tricky to dispose the collection if it is a property of a viewmodel.
    /// We do not want to call dispose when not required e.g., if the view gets closed so we should try to dispose the collection everytime the parent gets disposed or
    /// instead of creating it in the constructor create it within the getter of a property and store the result in a private field (this will cause it to be created even if not needed)
    /// dispose it in the parent if it is created (!=null)
    /// </remarks>
    public class SyncedViewModelCollection<TModel, TViewModel> : SelsatiaObservableCollection<TViewModel>, IDisposable
    {
        private readonly Func<TModel, TViewModel> createViewModel;
        private readonly Func<TModel, Task<TViewModel>> createViewModelTask;
        private readonly bool createFuncIsTask;
        /// <summary>
        /// Links a view model to its model. It skips duplicates on a synchronous add and finds the
        /// view models to drop on a remove.
        /// </summary>
        private readonly Func<TViewModel, TModel, bool> belongsToModel;
        private readonly IObservableCollection<TModel> sourceModels;

        private SyncedViewModelCollection(IObservableCollection<TModel> models, Func<TModel, TViewModel> createViewModel, Func<TViewModel, TModel, bool> belongsToModel)
        {
            this.sourceModels = models;
            this.belongsToModel = belongsToModel;
            this.createViewModel = createViewModel;
            this.createFuncIsTask = false;
            // Observation is registered with this collection's listener collection, so Dispose
            // releases it.
            new CollectionObserverFactory()
                .Observe(models)
                .OnChangeDo(HandleCollectionChange)
                .Register(this);
        }

        private SyncedViewModelCollection(IObservableCollection<TModel> models, Func<TModel,Task<TViewModel>> createViewModel, Func<TViewModel, TModel, bool> belongsToModel)
        {
            this.sourceModels = models;
            this.belongsToModel = belongsToModel;
            this.createViewModelTask = createViewModel;
            this.createFuncIsTask = true;
            new CollectionObserverFactory()
                .Observe(models)
                .OnChangeDo(HandleCollectionChange)
                .Register(this);
        }

        /// <summary>
        /// Creates a one-way synchronized ViewModelCollection using WeakEvents
        /// </summary>
        /// <param name="models">The items in the model-collection. They act as source for the synchronized collection</param>
        /// <param name="createViewModel">A function that creates a new ViewModel from a model</param>
        /// <param name="belongsToModel">A function that determines the association between a ViewModel and a model</param>
        /// <returns>The synchronized collection</returns>
        public static IObservableCollection<TViewModel> Create(IObservableCollection<TModel> models, Func<TModel, TViewModel> createViewModel, Func<TViewModel, TModel, bool> belongsToModel)
        {
            var collection = new SyncedViewModelCollection<TModel, TViewModel>(models, createViewModel, belongsToModel);
            // The initial fill runs synchronously and raises one Add notice for all items.
            collection.Add(models.Select(createViewModel));
            return collection;
        }

        /// <summary>
        /// Creates a one-way synchronized ViewModelCollection using WeakEvents
        /// </summary>
        /// <param name="models">The items in the model-collection. They act as source for the synchronized collection</param>
        /// <param name="createViewModel">A function that creates a new ViewModel from a model</param>
        /// <param name="belongsToModel">A function that determines the association between a ViewModel and a model</param>
        /// <returns>The synchronized collection</returns>
        public static IObservableCollection<TViewModel> CreateTask(IObservableCollection<TModel> models, Func<TModel, Task<TViewModel>> createViewModel, Func<TViewModel, TModel, bool> belongsToModel,IDispatcher dispatcher)
        {
            var collection = new SyncedViewModelCollection<TModel, TViewModel>(models, createViewModel, belongsToModel);
            // Each view model is added when its own task completes, so the order follows
            // completion, not model order.
            models.ForEach(model =>
            {
                createViewModel(model).ContinueWith(task =>
               {
                   // task.Result rethrows a failed creation as an AggregateException inside the
                   // continuation.
                   dispatcher.Action(() => collection.Add(task.Result));
               }, TaskContinuationOptions.ExecuteSynchronously);
            });
            return collection;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Listeners are released before items are disposed so that no model change adds
                // view models during disposal.
                this.WeakEventListenerCollection.DisposeItemsAndClear();
                foreach (IDisposable disposable in this.OfType<IDisposable>())
                {
                    disposable.Dispose();
                }
            }
        }

        private static void DisposeItem(TViewModel vm)
        {
            (vm as IDisposable)?.Dispose();
        }

        private void HandleCollectionChange(NotifyCollectionChangedEventArgs obj)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newItem in obj.NewItems.OfType<TModel>())
                    {
                        // The async path does no belongsToModel check, so a model added twice
                        // yields two view models.
                        if (createFuncIsTask)
                        {
                            AddWhenCreated(newItem);
                        }
                        else if (!this.Items.ToList().Any(vm => belongsToModel(vm, newItem))) //expensive op
                        {
                            var newViewModelItem = createViewModel(newItem);
                            // The view model is created on the calling thread, and only the
                            // insertion is dispatched.
                            Dispatch.Action(() => this.Add(newViewModelItem));
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in obj.OldItems.OfType<TModel>())
                    {
                        // Every view model that matches the removed model is removed, not only the
                        // first.
                        this.Items.ToList().Where(vm => belongsToModel(vm, oldItem)).ForEach(RemoveAndDispose);
                    }
               
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Items are disposed at once while Clear is dispatched, so for a while the
                    // collection holds disposed view models.
                    this.Items.ForEach(DisposeItem);
                    Dispatch.Action(this.Clear);
                    if (createFuncIsTask)
                    {
                        sourceModels.ToList().ForEach(AddWhenCreated);
                    }
                    else
                    {
                        var newViewModelItems = sourceModels.Select(createViewModel).ToList();
                        Dispatch.Action(() => this.Add(newViewModelItems));
                    }
                    break;

                default:
                    // Replace and Move throw here.
                    throw new NotImplementedException($"the collection change action '{obj.Action}' is not implemented");
            }
        }

        private void AddWhenCreated(TModel model)
        {
            createViewModelTask(model).ContinueWith(task =>
            {
                Dispatch.Action(() => this.Add(task.Result));
            }, TaskContinuationOptions.ExecuteSynchronously);
        }

        private void RemoveAndDispose(TViewModel vm)
        {
            // Disposal happens immediately, and the removal is queued to the dispatcher.
            DisposeItem(vm);
            Dispatch.Action(() => this.Remove(vm));
        }
    }
}
