/*
 * Backs the data point container view. The two sidebar expansion flags are read from and written
 * to application settings, so they persist across sessions. ShowBusyIndicator is a plain notifying
 * flag. SelectById replaces the shared selection with the model loaded from a short-lived
 * repository, then publishes an external selection event so that other listeners can react to the
 * new selection.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Properties;
using Prism.Events;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    /// <summary>
    /// Base class for the window variant; the selection provider comes from outside, so the
    /// selection is shared with other holders of the same provider.
    /// </summary>
    public class DataPointContainerViewModel : BindableBase, IDataPointContainerViewModel
    {
        private readonly IEventAggregator eventAggregator;
        private readonly IRepositoryFactory repositoryFactory;
        private bool showBusyIndicator;

        public DataPointContainerViewModel(IEventAggregator eventAggregator,
            ISelectionProvider<IDataPointModel> preSelectionProvider, IRepositoryFactory repositoryFactory)
        {
            this.eventAggregator = eventAggregator;
            SelectionProvider = preSelectionProvider;
            this.repositoryFactory = repositoryFactory;
            // The busy indicator starts on; this class never switches it off, so that is left to
            // the view or to subclasses.
            ShowBusyIndicator = true;
        }

        public string HelpChapter => "main/Datapoints/DatapointsGeneral.htm#DatapointsMain";

        public bool IsAddressTabExpanded
        {
            get { return Settings.Default.DatapointsSidebarLeftExpanded; }
            set
            {
                Settings.Default.DatapointsSidebarLeftExpanded = value;
                // Settings are saved on every set, so a toggle persists even if the application
                // later exits abnormally.
                Settings.Default.Save();
                RaisePropertyChanged(nameof(IsAddressTabExpanded));
            }
        }

        public bool IsSidebarExpanded
        {
            get { return Settings.Default.DatapointsSidebarRightExpanded; }
            set
            {
                Settings.Default.DatapointsSidebarRightExpanded = value;
                Settings.Default.Save();
                RaisePropertyChanged(nameof(IsSidebarExpanded));
            }
        }

        public bool ShowBusyIndicator
        {
            get => showBusyIndicator;
            set
            {
                showBusyIndicator = value;
                RaisePropertyChanged(nameof(ShowBusyIndicator));
            }
        }

        public IIdObject Id { get; private set; }

        public ISelectionProvider<IDataPointModel> SelectionProvider { get; }

        /// <summary>
        /// Returns null for every T.
        /// </summary>
        public T GetModel<T>() where T : class
        {
            return default(T);
        }

        public void SelectById(IIdObject itemToSelect)
        {
            // The previous selection is cleared first, so after this call the selection holds
            // exactly the one loaded model.
            SelectionProvider.SelectedItems.Clear();
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                IDataPointModel dataPointModel = repository.GetById<IDataPointModel>(itemToSelect);
                SelectionProvider.SelectedItems.Add(dataPointModel);
                // The event carries a null payload and is published while the repository is still
                // open.
                eventAggregator.GetEvent<DatapointSelectionExternalEvent>().Publish(null);
            }
        }
    }
}
