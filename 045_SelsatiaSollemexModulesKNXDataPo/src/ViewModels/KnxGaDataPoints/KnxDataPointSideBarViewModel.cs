/*
 * Wraps one KNX data point view model for a sidebar and forwards its identity, model lookup,
 * validation errors and property drops to it. It accepts a drop only as a link of a single
 * serialized entity. Setting the wrapped view model rebuilds five property observers. Three watch
 * the model's entity name, read group address and write group address. Two watch the view model's
 * data point name and default value. Any change they report raises change notifications for every
 * exposed path, so sidebar bindings refresh. All observers sit in one list, which is disposed and
 * cleared before each rebuild and on Dispose.
 */
#region namespaces

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types.DragDrop;

#endregion

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints
{
    public class KnxDataPointSideBarViewModel : DataPointSidebarViewModelBase,
                                                IKnxDataPointSideBarViewModel
    {
        /// <summary>
        /// Creates the observers that keep the sidebar in step with the wrapped data point.
        /// </summary>
        private readonly IPropertyObserverFactory propertyObserverFactory;
        /// <summary>
        /// Despite its name, this list holds all five subscriptions for the current view model, not
        /// only the name observer.
        /// </summary>
        private readonly IList<IDisposable> updateDataPointNameObserver = new List<IDisposable>();
        private IKnxDataPointViewModel currentDataPointViewModel;


        /// <summary>
        /// The base receives the inverse of IsSidebarEditable. The argument is dereferenced before
        /// the body runs, so a null view model throws here. Assigning it through the property
        /// builds the first set of observers.
        /// </summary>
        public KnxDataPointSideBarViewModel(IViewSettingsRepository viewSettingsRepository,
                                            IPropertyObserverFactory propertyObserverFactory,
                                            IDataPointOnlineMonitoringInformation dataPointMonitoringIsRunningService,
                                            IKnxDataPointViewModel datapointViewModel)
            : base(dataPointMonitoringIsRunningService, viewSettingsRepository, !datapointViewModel.IsSidebarEditable)
        {
            this.propertyObserverFactory = propertyObserverFactory;
            CurrentDataPointViewModel = datapointViewModel;
        }

        /// <summary>
        /// Null whenever no view model is wrapped, for example after Dispose.
        /// </summary>
        public IKnxDataPointModel CurrentDataPointModel => CurrentDataPointViewModel?.Model;

      
        public IKnxDataPointViewModel CurrentDataPointViewModel
        {
            get => currentDataPointViewModel;
            private set
            {
                // Interface operands compare by reference, so assigning the same instance again
                // neither raises a notification nor rebuilds observers.
                if (currentDataPointViewModel != value)
                {
                    currentDataPointViewModel = value;
                    this.RaisePropertyChanged(() => CurrentDataPointViewModel, RaisePropertyChanged);
                    // Runs after the notification so the observers always target the newly
                    // assigned view model, or are skipped when it is null.
                    CreateKnxDataPointViewModel();
                }
            }
        }


        /// <inheritdoc />
        public IIdObject Id => CurrentDataPointViewModel.Id;

        /// <inheritdoc />
        public T GetModel<T>()
            where T : class
        {
            // Throws if no view model is wrapped, unlike CurrentDataPointModel, which yields null.
            return CurrentDataPointViewModel.GetModel<T>();
        }


        /// <inheritdoc />
        public bool HasErrors => CurrentDataPointViewModel is INotifyDataErrorInfo errorInfo && errorInfo.HasErrors;

        /// <inheritdoc />
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <inheritdoc />
        public IEnumerable GetErrors(string propertyName)
        {
            // HasErrors reports false when the wrapped view model lacks INotifyDataErrorInfo, but
            // this direct cast throws in that case.
            return ((INotifyDataErrorInfo)CurrentDataPointViewModel).GetErrors(propertyName);
        }


        /// <inheritdoc />
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            // The checks run in order. Two or more items give None. One item that is not an
            // ISerializedEntity gives None. A template view model gives None. Only one entity
            // dropped on a non-template view model is linked. An empty item list passes this count
            // check, and First then throws.
            if(operationRequest.DragItems.Count() > 1)
                return DragDropOperations.None;

            if(!(operationRequest.DragItems.First() is ISerializedEntity))
                return DragDropOperations.None;

            if(CurrentDataPointViewModel is IDataPointViewModelTemplate)
                return DragDropOperations.None;

            return DragDropOperations.DropAsLink;
        }

        public Task ExecuteDrop(IDragDropOperationArgs operation)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Does nothing when the wrapped view model does not implement IPropertyDropInfo.
        /// </summary>
        public void ExecutePropertyInfoDrop(ITransferObject transferObject, string propertyInfo)
        {
            (CurrentDataPointViewModel as IPropertyDropInfo)?.ExecutePropertyInfoDrop(transferObject, propertyInfo);
        }

        /// <summary>
        /// Observers are released first, so none remain attached to the view model being disposed.
        /// Setting the property to null then raises its notification, and
        /// CreateKnxDataPointViewModel skips setup.
        /// </summary>
        public override void Dispose()
        {
            RemoveAllRecentObserver();
            if(currentDataPointViewModel != null)
            {
                CurrentDataPointViewModel.Dispose();
                CurrentDataPointViewModel = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Every observer calls this on any change, so an address edit also refreshes the name,
        /// URNs and default value bindings.
        /// </summary>
        private void UpdateProperties()
        {
            this.RaisePropertyChanged(() => CurrentDataPointModel, RaisePropertyChanged);
            this.RaisePropertyChanged(() => CurrentDataPointModel.ValueSubtypeUrn, RaisePropertyChanged);
            this.RaisePropertyChanged(() => CurrentDataPointModel.ValueTypeUrn, RaisePropertyChanged);
            this.RaisePropertyChanged(() => CurrentDataPointViewModel.DataPointName, RaisePropertyChanged);
            this.RaisePropertyChanged(() => CurrentDataPointViewModel.Model, RaisePropertyChanged);
            this.RaisePropertyChanged(() => CurrentDataPointViewModel.DefaultValue, RaisePropertyChanged);
        }

        private void CreateKnxDataPointViewModel()
        {
            if(CurrentDataPointViewModel != null)
            {
                // Drops the subscriptions on the previous model and view model so they no longer
                // trigger refreshes here.
                RemoveAllRecentObserver();
                updateDataPointNameObserver.Add(propertyObserverFactory.Create(
                                                    CurrentDataPointModel,
                                                    () => CurrentDataPointModel.EntityName,
                                                    ignore => UpdateProperties()));

                updateDataPointNameObserver.Add(propertyObserverFactory.Create(
                                                    CurrentDataPointModel, () => CurrentDataPointModel.ReadGroupAddress,
                                                    ignore => UpdateProperties()));

                updateDataPointNameObserver.Add(propertyObserverFactory.Create(
                                                    CurrentDataPointModel, () => CurrentDataPointModel.WriteGroupAddress,
                                                    ignore => UpdateProperties()));

                updateDataPointNameObserver.Add(propertyObserverFactory.Create(
                                                    CurrentDataPointViewModel, () => CurrentDataPointViewModel.DataPointName,
                                                    ignore => UpdateProperties()));

                updateDataPointNameObserver.Add(propertyObserverFactory.Create(
                                                    CurrentDataPointViewModel, () => CurrentDataPointViewModel.DefaultValue,
                                                    ignore => UpdateProperties()));

                // Refreshes bindings once immediately, since the observers only fire on later
                // changes.
                UpdateProperties();
            }
        }


        private void RemoveAllRecentObserver()
        {
            foreach(var observer in updateDataPointNameObserver)
            {
                // The null check tolerates a factory that returned no subscription.
                observer?.Dispose();
            }

            updateDataPointNameObserver.Clear();
        }
    }
}
