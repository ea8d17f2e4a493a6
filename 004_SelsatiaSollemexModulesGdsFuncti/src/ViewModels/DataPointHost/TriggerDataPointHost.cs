/*
 * View model for the trigger data points of one channel. It mirrors the channel's InputDataPoints
 * as scene data point view models and shows their count against a limit. It also lets the user add
 * data points through a selection view and delete the selected ones. Adds and deletes go through
 * the functional channel service instead of editing DataPoints directly. A change observer on
 * DataPoints refreshes the count title. The limit comes from the parent sub-device's scene
 * constraints and is fetched once, lazily.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.DataPointHost
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using Contracts;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Interfaces.Decorators;
    using Properties;

    public class TriggerDataPointHost : ValidatableBindableBase, ITriggerDataPointHost, IDataPointParameterEditorHost
    {
        private readonly IChannelModel model;

        private readonly Func<IDataPointReferenceWithValue, IChannelModel, ISceneDataPointViewModel> dataPointViewModelFactory;

        private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;

        /// <summary>
        /// Lazy so that the service lookup happens on first use, not during construction; the same
        /// instance is shared with the selection decorator.
        /// </summary>
        private readonly Lazy<int> maxNumberOfDatapoints;

        private readonly IDataPointContext dataPointContext;

        private readonly IViewController viewController;

        public TriggerDataPointHost(
            IChannelModel model,
            Func<IDataPointReferenceWithValue, IChannelModel, ISceneDataPointViewModel> dataPointViewModelFactory,
            Func<ICommand, IObservableCollection<IDataPointReferenceWithValue>, Lazy<int>, IDataPointSelectedCommandDecorator> dataPointSelectedCommandDecorator,
            IFunctionalChannelServiceFactory functionalChannelServiceFactory,
            IViewController viewController,
            IDataPointContext dataPointContext)
        {
            this.model = model;
            this.dataPointViewModelFactory = dataPointViewModelFactory;
            this.functionalChannelServiceFactory = functionalChannelServiceFactory;
            this.viewController = viewController;
            this.dataPointContext = dataPointContext;

            this.DataPoints = this.GetInputDataPointCollection(model);
            // Only the Lazy wrapper is created here; nothing is fetched yet.
            this.maxNumberOfDatapoints = this.ReceiveMaxNumberOfDatapoints();

            // The decorator gets the raw InputDataPoints and the shared limit, so it works on the
            // model's collection rather than the view models.
            this.DataPointSelectedCommand = dataPointSelectedCommandDecorator(new RelayCommand(this.DataPointSelectedCommandExecute, false), this.model.InputDataPoints, this.maxNumberOfDatapoints);
            this.ShowDataPointViewCommand = new RelayCommand(
                                            this.ShowDataPointView,
                                            ignored => (this.DataPoints?.Count() ?? 0) < this.maxNumberOfDatapoints.Value,
                                            false);
            this.SelectedDataPoints = new List<ISceneDataPointViewModel>();
        }

        public IDataPointSelectedCommandDecorator DataPointSelectedCommand { get; }

        /// <summary>
        /// Each read creates a new command instance.
        /// </summary>
        public ICommand DeleteDataPointCommand => new RelayCommand(this.DeleteDataPointValue, this.CanDeleteDataPointValue, false);

        /// <summary>
        /// Always null; this host exposes no selected data point info.
        /// </summary>
        public IDataPointInfo SelectedDataPointInfo => null;

        public IList SelectedDataPoints
        {
            get => this.Get<IList>();
            set => this.Set(value);
        }

        public IObservableCollection<ISceneDataPointViewModel> DataPoints { get; }

        /// <summary>
        /// With 3 data points and a limit of 100 this gives the title resource followed by "
        /// 3/100".
        /// </summary>
        public string DataPointTitle =>
            string.Format(
                        CultureInfo.CurrentCulture,
                        "{0} {1}/{2}",
                        Resources.TriggerDataPointTitle,
                        this.DataPoints.Count(),
                        this.maxNumberOfDatapoints.Value);

        public ICommand ShowDataPointViewCommand { get; private set; }

        public void DeleteDataPointValue(object obj)
        {
            // With nothing selected, no service is created and no change is recorded.
            if (!this.SelectedDataPoints.Any())
            {
                return;
            }

            using (var service = this.functionalChannelServiceFactory.Create("DeletedTriggerDataPoint", this.model.EntityName))
            {
                // Selected items are copied first, so removals do not run while SelectedDataPoints
                // is being enumerated; items that are not scene data point view models are
                // skipped.
                foreach (var selectedDatapoint in this.SelectedDataPoints.OfType<ISceneDataPointViewModel>().ToList())
                {
                    service.RemoveInputDataPoint(this.model, selectedDatapoint.DataPointValueModel.EntityId);
                }
            }
        }

        public bool CanDeleteDataPointValue(object obj)
        {
            return this.SelectedDataPoints.Any();
        }

        private void DataPointsChanged()
        {
            this.RaisePropertyChanged(() => this.DataPointTitle);
        }

        private void DataPointSelectedCommandExecute(object value)
        {
            // Any value that is not a sequence of data point models is ignored.
            if (!(value is IEnumerable<IDataPointModel> models))
            {
                return;
            }

            // One service covers every addition in a call; an empty sequence still opens the
            // service but adds nothing.
            using (var service = this.functionalChannelServiceFactory.Create("AddedTriggerDataPoint", this.model.EntityName))
            {
                foreach (var newDataPoint in models)
                {
                    service.CreateTriggerDatapoint(this.model, newDataPoint);
                }
            }
        }

        private void ShowDataPointView(object obj)
        {
            // The selection callback and the SingleSet mode must be registered before the view
            // opens, so that a choice made there reaches DataPointSelectedCommand.
            this.dataPointContext.SetContext(this.DataPointSelectedCommand.Execute, DataPointSelectionType.SingleSet);

            this.viewController.ShowBigDatapointView();
        }

        private IObservableCollection<ISceneDataPointViewModel> GetInputDataPointCollection(IChannelModel model)
        {
            var collection = SyncedViewModelCollection<IDataPointReferenceWithValue, ISceneDataPointViewModel>.Create(
                model.InputDataPoints,
                dataPointReferenceValue => this.dataPointViewModelFactory(dataPointReferenceValue, this.model),
                (sceneDataPointViewModel, dataPointReferenceWithValue) =>
                    dataPointReferenceWithValue.Equals(sceneDataPointViewModel.DataPointValueModel));

            // Any change to the collection raises a property change for DataPointTitle; the
            // observer is registered with this host as its owner.
            new CollectionObserverFactory()
                .Observe(collection)
                .OnChangeDo(_ => this.DataPointsChanged())
                .Register(this);

            return collection;
        }

        private Lazy<int> ReceiveMaxNumberOfDatapoints()
        {
            return new Lazy<int>(() =>
            {
                // The fallback of 100 applies when no parent sub-device is returned; a parent
                // allowing 16 trigger data points per scene set gives a limit of 16.
                var result = 100;

                using (var service = this.functionalChannelServiceFactory.Create())
                {
                    var deviceModel = service.GetParentDeviceOf<ISubDeviceModel>(this.model);
                    result = deviceModel?.DeviceConstraints.Scenes.TriggerDataPointsPerSceneSet ?? result;
                }

                return result;
            });
        }
    }
}
