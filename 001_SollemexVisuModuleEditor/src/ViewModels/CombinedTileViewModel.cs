/*
 * Backs a settings tile that opens the KNX container view for the visualization context and
 * reports itself finished once the open project is complete. Opening goes through the navigation
 * request performer to the "KnxContainer" view in "MiddleRegion". The request carries a parameter
 * dictionary that marks the context as "visu" and supplies the tile name for the breadcrumb. The
 * finished state is not stored. The datapoint service computes it on each read, using the project
 * that the current project provider returns at that moment.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Operations;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    public class CombinedTileViewModel : NotificationObject, ICombinedTileViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IDatapointService datapointService;
        private readonly ICurrentProjectProvider currentProjectProvider;

        public CombinedTileViewModel(INavigationRequestPerformer navigationRequestPerformer, IDatapointService datapointService, ICurrentProjectProvider currentProjectProvider)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.datapointService = datapointService;
            this.currentProjectProvider = currentProjectProvider;
        }

        public string Loading
        {
            get { return Resources.Loading; }
        }

        public string MenuOpenString
        {
            get { return Resources.MenuOpenString; }
        }

        public bool IsEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Each read builds a new RelayCommand, so a binding that reads the property twice receives
        /// two separate command instances.
        /// </summary>
        public ICommand OpenCommand
        {
            get
            {
                return new RelayCommand(param => NavigateToBuildingStructure(), false);
            }
        }

        /// <summary>
        /// Recomputed on every read from whatever project is open then. Nothing in this class
        /// raises a change notification for it, so bound views see a new value only when they read
        /// it again.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                return datapointService.AllMandatoryDatapointViewsAreAssociated(currentProjectProvider.GetCurrentOpenedProject());
            }
        }

        public string TileName
        {
            get { return Sollemex.VisuModule.Editor.Properties.Resources.BuildingDevicesTileName; }
        }

        public string TileDescription
        {
            get; private set;
        }

        public Brush TileImageBrush
        {
            get; private set;
        }

        public IModuleSettingsModel Model
        {
            get { return null; }
        }

        /// <summary>
        /// The target view receives the tile's own localized name under "breadcrumbname", so the
        /// breadcrumb label follows TileName.
        /// </summary>
        private void NavigateToBuildingStructure()
        {
            navigationRequestPerformer.PerformNavigationWithParameters(
                    "KnxContainer",
                    "MiddleRegion", null,
                    false, new Dictionary<string, string> { { "context", "visu" }, { "breadcrumbname", TileName } });
        }
    }
}
