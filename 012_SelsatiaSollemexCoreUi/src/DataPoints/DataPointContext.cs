/*
 * Keeps the current data point selection for a view: a Context holding the chosen models, the
 * selection mode, and a command that confirms the choice. SetContext replaces the whole selection,
 * routes change notifications from the new Context's collection through this object and announces
 * CurrentContext; the add, remove and single-selection methods then edit that Context. Confirming
 * publishes DatapointSelectionConfirmed and then lets the Context re-read its models and hand them
 * to the callback from the latest SetContext call.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.DataPoints
{
    public class DataPointContext : IDataPointContext, IWeakEventListenerHost
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Starts as a parameterless Context with no callback or repository factory until
        /// SetContext replaces it.
        /// </summary>
        private Context currentContext = new Context();
        private DataPointSelectionType selectionType;
        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public DataPointContext(IEventAggregator eventAggregator, IRepositoryFactory repositoryFactory)
        {
            this.eventAggregator = eventAggregator;
            this.repositoryFactory = repositoryFactory;
            // The command can run only while the current selection holds at least one data point.
            this.ConfirmSelectedDataPointsCommand = new RelayCommand(ConfirmSelectedDataPoints, _ => this.AnyDatapoints());
        }

        public ICommand ConfirmSelectedDataPointsCommand { get; }
        public IContext CurrentContext => this.currentContext;
        public WeakEventListenerCollection WeakEventListenerCollection { get; private set; }
        public DataPointSelectionType SelectionType => this.selectionType;
        /// <summary>
        /// Both SingleSet and SingleUpdate count as single selection; any other type allows several
        /// data points.
        /// </summary>
        public bool IsSingleSelection => this.selectionType.Equals(DataPointSelectionType.SingleSet) || this.selectionType.Equals(DataPointSelectionType.SingleUpdate);
        public int DatapointsCount => this.currentContext.Datapoints.Count();

        public void SetContext(Action<IEnumerable<IDataPointModel>> dataPointsChangedAction, DataPointSelectionType datapointSelectionType, params IDataPointModel[] currentAssociatedDataPoints)
        {
            this.WeakEventListenerCollection = new WeakEventListenerCollection();
            this.selectionType = datapointSelectionType;
            var newContext = new Context(dataPointsChangedAction, this.repositoryFactory);
            // Null entries among the passed models are filtered out before the new Context is
            // filled.
            newContext.AddMissingDatapoints(currentAssociatedDataPoints.Where(dp => dp != null));
            this.WeakEventListenerCollection.DisposeItemsAndClear();
            // Change notifications from the new Context's collection are raised again through this
            // object's CollectionChanged event, and the listener is registered with this host.
            new CollectionObserverFactory()
                .Observe(newContext.Datapoints)
                .OnChangeDo(OnCollectionChanged)
                .Register(this);

            // The field is swapped only after the new Context is filled and observed, and
            // PropertyChanged then tells bindings to re-read CurrentContext.
            this.currentContext = newContext;
            OnPropertyChanged(PropertyNameResolver.GetPropertyName(() => this.CurrentContext));
        }

        public void RemoveDataPoints(IEnumerable<IDataPointModel> oldItems)
        {
            foreach (var dataPointModel in oldItems)
            {
                // The bool returned by Remove is discarded.
                this.currentContext.Remove(dataPointModel);
            }
        }

        public void AddDataPoints(IEnumerable<IDataPointModel> newItems)
        {
            this.currentContext.AddMissingDatapoints(newItems);
        }

        public void RemoveAll()
        {
            this.currentContext.ClearDatapoints();
        }

        public void SetDataPointForSingleSelectionMode(IDataPointModel newModel)
        {
            // Does nothing in multi-selection mode or for null; otherwise clearing first leaves
            // exactly the new model in the selection.
            if (this.IsSingleSelection && newModel != null)
            {
                this.currentContext.ClearDatapoints();
                this.currentContext.AddMissingDatapoints(new[] { newModel });
            }
        }

        /// <summary>
        /// Null when the selection is empty, since LastOrDefault yields null then.
        /// </summary>
        public string GetLastDatapointName() => this.GetLastDatapoint()?.EntityName;

        public IDataPointModel GetLastDatapoint()
        {
            return this.currentContext.Datapoints.LastOrDefault();
        }

        public IEnumerable<T> GetDatapoints<T>()
        {
            return this.currentContext.Datapoints.OfType<T>();
        }

        public bool AnyDatapoints()
        {
            return this.currentContext.Datapoints.Any();
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            this.CollectionChanged?.Invoke(this, e);
        }

        private void ConfirmSelectedDataPoints(object o)
        {
            // The event carries a null payload and is published before the Context refreshes its
            // models and runs the callback.
            this.eventAggregator.GetEvent<DatapointSelectionConfirmed>().Publish(null);
            this.CurrentContext.UpdateDataPointsAction();
        }
    }
}
