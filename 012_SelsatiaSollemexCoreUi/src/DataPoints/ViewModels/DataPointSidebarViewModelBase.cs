/*
 * Base for data point sidebar view models. A sidebar is enabled only while no online monitoring
 * runs and editing was not deactivated at construction. The expansion state of the expert fields
 * is kept in the view settings repository under a key built from the runtime type name, so each
 * subclass stores its own state.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Mvvm;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    public class DataPointSidebarViewModelBase : NotifyBindableBase
    {
        private readonly IDataPointOnlineMonitoringInformation monitoringIsRunningService;
        private readonly IViewSettingsRepository viewSettingsRepository;
        private readonly bool isEditingDeactivated;

        public DataPointSidebarViewModelBase(
            IDataPointOnlineMonitoringInformation monitoringIsRunningService,
            IViewSettingsRepository viewSettingsRepository,
            bool isEditingDeactivated)
        {
            this.monitoringIsRunningService = monitoringIsRunningService;
            this.viewSettingsRepository = viewSettingsRepository;
            this.isEditingDeactivated = isEditingDeactivated;
        }

        /// <summary>
        /// Evaluated on each read; nothing here raises a change notification when monitoring starts
        /// or stops.
        /// </summary>
        public bool IsEnabled => !monitoringIsRunningService.Monitoring.Any() && !isEditingDeactivated;

        public string HelpChapter => "main/Datapoints/DatapointsProperties.htm#DatapointsProperties";

        public bool ExpertFieldsAreExpanded
        {
            // Example: a subclass named FooSidebarViewModel uses the key
            // "FooSidebarViewModel.ExpertFieldsAreExpanded".
            get { return viewSettingsRepository.Get<bool>(GetType().Name + ".ExpertFieldsAreExpanded"); }
            set { viewSettingsRepository.Set(GetType().Name + ".ExpertFieldsAreExpanded", value); }
        }
    }
}
