/*
 * Wraps one internal data point view model for the sidebar and forwards its Id, model, typed model
 * lookup and validation errors to it. Assigning the wrapped view model raises its change and
 * attaches an observer on its DataPointName. Each name change then re-raises notifications for the
 * model and its value type paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Localization;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.InternalDataPoints
{
    public class InternalDataPointSidebarViewModel : DataPointSidebarViewModelBase, IInternalDataPointSidebarViewModel
    {
        private readonly IPropertyObserverFactory propertyObserverFactory;
        private readonly IList<IDisposable> updateDataPointNameObserver = new List<IDisposable>();
        private IInternalDataPointViewModel currentDataPointViewModel;
        private IDisposable updateDataPointName;

        public InternalDataPointSidebarViewModel(IViewSettingsRepository viewSettingsRepository, 
            IPropertyObserverFactory propertyObserverFactory, 
            IDataPointOnlineMonitoringInformation dataPointMonitoringIsRunningService, 
            IInternalDataPointViewModel datapointViewModel)
            : base(dataPointMonitoringIsRunningService, viewSettingsRepository, false)
        {
            this.propertyObserverFactory = propertyObserverFactory;
            // Goes through the private setter, so the name observer is attached right away.
            CurrentDataPointViewModel = datapointViewModel;
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IIdObject Id
        {
            get { return CurrentDataPointViewModel.Id; }
        }

        public IInternalDataPointViewModel CurrentDataPointViewModel
        {
            get { return currentDataPointViewModel; }
            private set { currentDataPointViewModel = value; 
                RaisePropertyChanged(() => CurrentDataPointViewModel);
                UpdateInternalDataPointViewModel();
            }
        }


        /// <summary>
        /// The cast requires the wrapped view model to implement INotifyDataErrorInfo; otherwise
        /// GetErrors and HasErrors throw InvalidCastException.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            return ((INotifyDataErrorInfo) CurrentDataPointViewModel).GetErrors(propertyName);
        }

        public bool HasErrors
        {
            get { return ((INotifyDataErrorInfo) CurrentDataPointViewModel).HasErrors; }
        }

        public IDataPointModel CurrentDataPointModel
        {
            get { return CurrentDataPointViewModel.Model; }
        }


        public T GetModel<T>() where T : class
        {
            return CurrentDataPointViewModel.GetModel<T>();
        }

        /// <summary>
        /// One DataPointName change raises notifications for the model and for each nested path a
        /// binding may use.
        /// </summary>
        private void UpdateProperties()
        {
            RaisePropertyChanged(() => CurrentDataPointModel);
            RaisePropertyChanged(() => CurrentDataPointModel.ValueSubtypeUrn);
            RaisePropertyChanged(() => CurrentDataPointModel.ValueTypeUrn);
            RaisePropertyChanged(() => CurrentDataPointViewModel.DataPointName);
            RaisePropertyChanged(() => CurrentDataPointViewModel.Model);
        }

        /// <summary>
        /// Disposes updateDataPointName if it is set, then adds a new DataPointName observer to the
        /// list. The cast requires the factory's observer to be IDisposable. Each assignment of
        /// CurrentDataPointViewModel adds one entry.
        /// </summary>
        private void UpdateInternalDataPointViewModel()
        {
            if (updateDataPointName != null)
            {
                updateDataPointName.Dispose();
                updateDataPointName = null;
            }

            updateDataPointNameObserver.Add((IDisposable)propertyObserverFactory
                                                .Create(CurrentDataPointViewModel, () => CurrentDataPointViewModel.DataPointName,
                                                        ignore => UpdateProperties()));
        }


    }
}
