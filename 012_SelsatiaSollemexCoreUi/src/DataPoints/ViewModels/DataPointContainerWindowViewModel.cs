/*
 * Drives a data point selection window in which the user confirms the data points gathered in an
 * IDataPointContext. The confirm button's text, visibility and enabled state all depend on the
 * context's selection type and contents. They are recomputed when the context collection changes,
 * when the last data point's name changes, and when ReconfigureView is called. Selection events
 * from elsewhere update single-selection mode in the context. At construction, the last data point
 * already in the context becomes the selected item in the base selection provider.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using System.Linq;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    public class DataPointContainerWindowViewModel : DataPointContainerViewModel, IDataPointContainerWindowViewModel, IWeakEventListenerHost
    {
        private readonly IRepositoryFactory repositoryFactory;

        public DataPointContainerWindowViewModel(IDataPointContext dataPointContext, IEventAggregator eventAggregator,
            ISelectionProvider<IDataPointModel> preSelectionProvider, IRepositoryFactory repositoryFactory) : base(
            eventAggregator, preSelectionProvider, repositoryFactory)
        {
            // The listener collection must exist before the observers below register against this
            // instance.
            WeakEventListenerCollection = new WeakEventListenerCollection();
            DataPointContext = dataPointContext;
            this.repositoryFactory = repositoryFactory;
            ConfirmDataPointSelectionCommand = dataPointContext.ConfirmSelectedDataPointsCommand;
            // Sets the initial text and registers the name observer before the collection observer
            // can fire.
            UpdateOkButtonContent();
            new CollectionObserverFactory()
                .Observe(DataPointContext)
                .OnChangeDo(ignored => UpdateOkButtonContent())
                .Register(this);
            eventAggregator.GetEvent<DatapointSelectionEvent>().Subscribe(HandleDatapointSelectionEvent);
            // Runs last so the selection uses a context whose observers are already in place.
            SelectDatapointViewModelFromContext();
        }

        public WeakEventListenerCollection WeakEventListenerCollection { get; }
        public ICommand ConfirmDataPointSelectionCommand { get; private set; }
        public string ConfirmButtonText { get; private set; }
        /// <summary>
        /// The button is hidden only when nothing is selected (NoSelection); every other selection type shows it.
        /// </summary>
        public bool IsConfirmButtonVisible => !DataPointContext.SelectionType.Equals(DataPointSelectionType.NoSelection);

        /// <summary>
        /// The button is enabled only when the context holds at least one data point.
        /// </summary>
        public bool IsConfirmButtonEnabled => DataPointContext.AnyDatapoints();

        public IDataPointContext DataPointContext { get; private set; }

        public void ReconfigureView()
        {
            UpdateOkButtonContent();
        }

        /// <summary>
        /// Every call registers a new name observer on the current last data point. The lambda
        /// re-reads GetLastDatapoint instead of using the captured variable, so the text follows
        /// whichever data point is last when the name changes.
        /// </summary>
        private void UpdateOkButtonContent()
        {
            UpdateOkButtonText();

            var lastDataPoint = DataPointContext.GetLastDatapoint();
            PropertyObserverFactory
                .CreateStatic(lastDataPoint,
                    () => DataPointContext.GetLastDatapoint().EntityName,
                    dp => UpdateOkButtonText())
                .Register(this);
        }

        /// <summary>
        /// Visibility and enabled state depend on the same context state as the text, so all three
        /// notifications are raised together.
        /// </summary>
        private void UpdateOkButtonText()
        {
            ConfirmButtonText = GetOkButtonText();
            this.RaisePropertyChanged(() => ConfirmButtonText);
            this.RaisePropertyChanged(() => IsConfirmButtonVisible);
            this.RaisePropertyChanged(() => IsConfirmButtonEnabled);
        }

        private string GetOkButtonText()
        {
            // The default branch covers NoSelection and any other value with the single-set text.
            switch (DataPointContext.SelectionType)
            {
                case DataPointSelectionType.SingleSet:
                    return GetOkButtonAdditionalText(Resources.Resources.BigDataPointHostOkButtonSingleSet);
                case DataPointSelectionType.SingleUpdate:
                    return GetOkButtonAdditionalText(Resources.Resources.BigDataPointHostOkButtonSingleUpdate);
                case DataPointSelectionType.MultipleSelection:
                    return GetOkButtonAdditionalText(Resources.Resources.BigDataPointHostOkButtonMultiple);
                default:
                    return GetOkButtonAdditionalText(Resources.Resources.BigDataPointHostOkButtonSingleSet);
            }
        }

        /// <summary>
        /// Example: single selection with one data point gives typeText followed by the name in
        /// parentheses. A multiple selection of 3 gives typeText with " (3)". An empty context
        /// returns typeText alone.
        /// </summary>
        private string GetOkButtonAdditionalText(string typeText)
        {
            if (DataPointContext.IsSingleSelection && DataPointContext.AnyDatapoints())
                return typeText + " (" + GetDataPointName() + ")";

            if (DataPointContext.AnyDatapoints())
                return $"{typeText} ({DataPointContext.DatapointsCount})";

            return typeText;
        }

        private void HandleDatapointSelectionEvent(SelsatiaEventArgs obj)
        {
            // Null payloads and template view models are ignored. Any other payload that is not an
            // IDataPointViewModel passes null to the context.
            if (obj.Any != null && !(obj.Any is Interfaces.DataPoints.IDataPointViewModelTemplate))
            {
                var viewModel = obj.Any as IDataPointViewModel;
                DataPointContext.SetDataPointForSingleSelectionMode(viewModel?.Model);
            }
        }

        private void SelectDatapointViewModelFromContext()
        {
            IDataPointModel model = DataPointContext.GetLastDatapoint();

            if (model != null)
                SelectById(model.Id);
        }

        /// <summary>
        /// The name comes from the context's last data point, while the channel comes from the last
        /// data point of device type, found separately. With no device data point, the bare name is
        /// returned. Otherwise the parent channel name is appended in parentheses, or empty
        /// parentheses when there is no parent channel.
        /// </summary>
        private string GetDataPointName()
        {
            string datapointName = DataPointContext.GetLastDatapointName();

            IDeviceDataPointModel lastDeviceDatapoint = DataPointContext
                .GetDatapoints<IDeviceDataPointModel>()
                .LastOrDefault();

            if (lastDeviceDatapoint is null)
            {
                return datapointName;
            }

            string channelName;
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                // A fresh repository is opened for each lookup and disposed right after reading
                // the channel name.
                channelName = repository.GetParent<IChannelModel>(lastDeviceDatapoint)?.EntityName ?? string.Empty;
            }

            return $"{datapointName} ({channelName})";
        }
    }
}
