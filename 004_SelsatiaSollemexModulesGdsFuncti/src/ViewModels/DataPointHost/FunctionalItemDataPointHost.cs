/*
 * Shows a channel model's data points as a list of view models and sends add and delete actions to
 * a functional-channel service. The constructor picks one of three branches by model kind. Scene
 * sets and switch-time sets bind to their SceneDataPoints and use scene-set removal and the
 * per-scene-set limit. Any other model binds to OutputDataPoints and uses output removal and the
 * per-timer limit. Every change to the synced list refreshes the title, and adding starts in
 * ShowDataPointView, which passes DataPointSelectedCommand.Execute to the shared data point
 * context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Decorators;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.DataPointHost
{
    public class FunctionalItemDataPointHost<TModel> : ValidatableBindableBase, IDataPointParameterEditorHost, IFunctionalItemDataPointHost<TModel>
        where TModel : IChannelModel
    {
        private readonly TModel model;
        /// <summary>
        /// Computed on first read with a single service lookup. It is 0 when the model has no
        /// parent device or the device has no constraints, which keeps ShowDataPointViewCommand
        /// disabled, since no count is below 0.
        /// </summary>
        private readonly Lazy<int> maxNumberOfDataPoints;
        private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;
        
        private readonly IDataPointContext dataPointContext;
        private readonly IViewController viewController;
        
        public FunctionalItemDataPointHost(TModel model, IFunctionalChannelServiceFactory serviceFactory,
            Func<IDataPointReferenceWithValue, IChannelModel, ISceneDataPointViewModel> createSceneDataPointViewModel,
            Func<ICommand, IObservableCollection<IDataPointReferenceWithValue>, Lazy<int>, IDataPointSelectedCommandDecorator> dataPointSelectedCommandDecorator,
            IViewController viewController, IDataPointContext dataPointContext)
        {
            functionalChannelServiceFactory = serviceFactory;
            this.model = model;
            this.viewController = viewController;
            this.dataPointContext = dataPointContext;

            // The scene-set branch is tested first, so a model that is both kinds takes it; the
            // switch-time branch below does the same work with a different cast.
            if (model is ISceneSetModel)
            {
                // The equality lambda pairs each existing view model with its source data point,
                // and every new view model is built with this host's model.
                DataPoints = SyncedViewModelCollection<ISceneDataPoint, ISceneDataPointViewModel>.Create(
                    ((ISceneSetModel)model).SceneDataPoints,
                    sceneDataPoint => createSceneDataPointViewModel(sceneDataPoint, this.model),
                    (sceneDataPointViewModel, sceneDataPoint) =>
                        sceneDataPoint.Equals(sceneDataPointViewModel.DataPointValueModel));

                DeleteDataPointCommand = new RelayCommand(DeleteSceneSetDataPointValue, CanDeleteDataPointValue);
                DeleteAllDataPointsCommand = new RelayCommand(DeleteAllSceneSetDataPoints, CanDeleteAllDataPoints);
                
                maxNumberOfDataPoints = ReceiveMaxNumberOfDatapoints(serviceFactory, dc => dc.Scenes.SceneSetDatapointsPerSceneSet);
                // The decorator gets the plain command together with the source collection and the
                // lazy limit, so it can check the selection against what is already present and
                // what is allowed.
                DataPointSelectedCommand = dataPointSelectedCommandDecorator.Invoke(new RelayCommand(DataPointSelectedCommandExecute),
                    ((ISceneSetModel)model).SceneDataPoints, maxNumberOfDataPoints);
            }
            else if (model is ISwitchTimeSetModel)
            {
                DataPoints = SyncedViewModelCollection<ISceneDataPoint, ISceneDataPointViewModel>.Create(
                    ((ISwitchTimeSetModel)model).SceneDataPoints,
                    sceneDataPoint => createSceneDataPointViewModel(sceneDataPoint, this.model),
                    (sceneDataPointViewModel, sceneDataPoint) =>
                        sceneDataPoint.Equals(sceneDataPointViewModel.DataPointValueModel));

                DeleteDataPointCommand = new RelayCommand(DeleteSceneSetDataPointValue, CanDeleteDataPointValue);
                DeleteAllDataPointsCommand = new RelayCommand(DeleteAllSceneSetDataPoints, CanDeleteAllDataPoints);
                
                maxNumberOfDataPoints = ReceiveMaxNumberOfDatapoints(serviceFactory, dc => dc.Scenes.SceneSetDatapointsPerSceneSet);
                DataPointSelectedCommand = dataPointSelectedCommandDecorator.Invoke(new RelayCommand(DataPointSelectedCommandExecute),
                    ((ISwitchTimeSetModel)model).SceneDataPoints, maxNumberOfDataPoints);
            }
            else
            {
                // Fallback for every model that is neither a scene set nor a switch-time set;
                // these use the output data points from IChannelModel.
                DataPoints = SyncedViewModelCollection<IDataPointReferenceWithValue, ISceneDataPointViewModel>.Create(
                    this.model.OutputDataPoints,
                    datapointValue => createSceneDataPointViewModel(datapointValue, this.model),
                    (sceneDataPointViewModel, dataPointReferenceWithValue) =>
                        dataPointReferenceWithValue.Equals(sceneDataPointViewModel.DataPointValueModel));

                DeleteDataPointCommand = new RelayCommand(DeleteOutputDataPointValue, CanDeleteDataPointValue);
                DeleteAllDataPointsCommand = new RelayCommand(DeleteAllOutputDataPoints, CanDeleteAllDataPoints);

                maxNumberOfDataPoints = ReceiveMaxNumberOfDatapoints(serviceFactory, dc => dc.Timer.OutputDataPointsPerTimer);
                DataPointSelectedCommand = dataPointSelectedCommandDecorator.Invoke(
                    new RelayCommand(DataPointSelectedCommandExecute), model.OutputDataPoints, maxNumberOfDataPoints);
            }

            // Registered against this host; any change to DataPoints re-raises DataPointTitle so
            // the "count/limit" text stays current.
            new CollectionObserverFactory()
                .Observe(DataPoints)
                .OnChangeDo(_ => DataPointsChanged())
                .Register(this);

            // For example, with a limit of 16 and 16 points the command is disabled. A null
            // DataPoints counts as 0, and the first check reads the lazy limit.
            ShowDataPointViewCommand = new RelayCommand(ShowDataPointView, ignored => (DataPoints?.Count() ?? 0) < maxNumberOfDataPoints.Value);
        }

        /// <summary>
        /// The value column is shown only for plain output data points, not for scene sets or
        /// switch-time sets.
        /// </summary>
        public bool DisplayValueColumn => !(model is ISwitchTimeSetModel || model is ISceneSetModel);
        
        public ICommand DeleteDataPointCommand { get; }
        public ICommand DeleteAllDataPointsCommand { get; private set; }
        public IObservableCollection<ISceneDataPointViewModel> DataPoints { get; private set; }
        /// <summary>
        /// Bound from the view's multi-selection and read by both single-delete commands and their
        /// can-execute check.
        /// </summary>
        public IList SelectedDataPoints
        {
            get => Get<IList>();

            set => Set(value);
        }

        public string DataPointTitle
        {
            get
            {
                if (model is ISwitchTimeSetModel || model is ISceneSetModel)
                {
                    // With 3 points and a limit of 8 this yields the scene title followed by
                    // "3/8". Reading Value may trigger the device lookup.
                    return $"{Properties.Resources.DataPointTitleScenes} {DataPoints.Count()}/{maxNumberOfDataPoints.Value}";
                }

                return $"{Properties.Resources.DataPointTitle} {DataPoints.Count()}/{maxNumberOfDataPoints.Value}";
            }
        }

        /// <summary>
        /// Always null; this host exposes no single selected data point info.
        /// </summary>
        public IDataPointInfo SelectedDataPointInfo => null;
        public ICommand ShowDataPointViewCommand { get; }
        public ICommand DataPointSelectedCommand { get; }
        protected TModel Model => model;

        /// <summary>
        /// Removes only the selected rows. OfType drops entries that are not data point view
        /// models, each row maps to its DataPointModel, and the command parameter is ignored.
        /// </summary>
        public void DeleteOutputDataPointValue(object obj)
        {
            if (SelectedDataPoints.Any())
            {
                DeleteOutputDataPoints(SelectedDataPoints.OfType<ISceneDataPointViewModel>().Select(vm => vm.DataPointModel));
            }
        }

        /// <summary>
        /// The list is emptied before the reference is dropped, so its view models are released.
        /// </summary>
        public override void Dispose()
        {
            (DataPoints as System.Collections.IList)?.Clear();
            DataPoints = null;

            base.Dispose();
        }

        /// <summary>
        /// Same flow as DeleteOutputDataPointValue but removes scene-set points, for scene-set and
        /// switch-time-set models.
        /// </summary>
        public void DeleteSceneSetDataPointValue(object obj)
        {
            if (SelectedDataPoints.Any())
            {
                DeleteSceneSetDataPoints(SelectedDataPoints.OfType<ISceneDataPointViewModel>().Select(vm => vm.DataPointModel));
            }
        }

        public bool CanDeleteDataPointValue(object obj)
        {
            return SelectedDataPoints.Any();
        }

        /// <summary>
        /// Passes a lazy projection over DataPoints; DeleteOutputDataPoints snapshots it before any
        /// removal.
        /// </summary>
        private void DeleteAllOutputDataPoints(object obj)
        {
            DeleteOutputDataPoints(DataPoints.Select(dpvm => dpvm.DataPointModel));
        }

        private void DeleteAllSceneSetDataPoints(object obj)
        {
            DeleteSceneSetDataPoints(DataPoints.Select(dpvm => dpvm.DataPointModel));
        }

        /// <summary>
        /// All removals share one service scope labelled "DeletedFunctionalDataPoint" for this
        /// entity. ToList takes a snapshot first, because the input may be a projection over
        /// DataPoints, which the synced collection can change as points are removed.
        /// </summary>
        private void DeleteOutputDataPoints(IEnumerable<IDataPointModel> dataPointsToDelete)
        {
            using (var service = functionalChannelServiceFactory.Create("DeletedFunctionalDataPoint", model.EntityName))
            {
                dataPointsToDelete.ToList()
                    .ForEach(datapoint => service.RemoveOutputDataPoint(Model, datapoint.Id.Id));
            }
        }

        private void DeleteSceneSetDataPoints(IEnumerable<IDataPointModel> dataPointsToDelete)
        {
            using (var service = functionalChannelServiceFactory.Create("DeletedFunctionalDataPoint", model.EntityName))
            {
                dataPointsToDelete.ToList()
                    .ForEach(datapoint => service.RemoveSceneSetDataPoint(Model, datapoint.Id.Id));
            }
        }

        /// <summary>
        /// Enables "delete all" only while at least one data point is shown.
        /// </summary>
        private bool CanDeleteAllDataPoints(object obj)
        {
            return DataPoints.Any();
        }

        private void DataPointsChanged()
        {
            this.RaisePropertyChanged(() => DataPointTitle);
        }

        /// <summary>
        /// Input that is not a sequence of data point models is ignored. A valid batch is created
        /// inside one "AddedFunctionalDataPoint" scope, one call per point, and the service decides
        /// between a scene and an output data point.
        /// </summary>
        private void DataPointSelectedCommandExecute(object value)
        {
            if (!(value is IEnumerable<IDataPointModel> dataPointModels))
            {
                return;
            }

            using (var service = functionalChannelServiceFactory.Create("AddedFunctionalDataPoint", model.EntityName))
            {
                foreach (IDataPointModel dataPoint in dataPointModels)
                {
                    service.CreateSceneOrOutputDataPoint(model, dataPoint.Id.Id);
                }
            }
        }

        /// <summary>
        /// Wrapping the lookup in Lazy defers the device query from construction to the first read
        /// of the limit. The selector picks which constraint applies, and a missing device or
        /// missing constraints give 0.
        /// </summary>
        private Lazy<int> ReceiveMaxNumberOfDatapoints(IFunctionalChannelServiceFactory serviceFactory,
            Func<IDeviceConstraints, int> receiveMaxNumberOfDatapointsFunc)
        {
            return new Lazy<int>(() =>
            {
                using (var service = serviceFactory.Create())
                {
                    // The limit comes from the parent sub-device's constraints, not from the
                    // channel model itself.
                    var parentDevice = service.GetParentDeviceOf<ISubDeviceModel>(model);
                    if (parentDevice?.DeviceConstraints != null)
                    {
                        return receiveMaxNumberOfDatapointsFunc.Invoke(parentDevice.DeviceConstraints);
                    }

                    return 0;
                }
            });
        }

        /// <summary>
        /// The context is set before the view opens, so the view finds the add callback and
        /// multiple-selection mode already in place.
        /// </summary>
        private void ShowDataPointView(object obj)
        {
            dataPointContext.SetContext(DataPointSelectedCommand.Execute, DataPointSelectionType.MultipleSelection);
            viewController.ShowBigDatapointView();
        }
    }
}
