/*
 * Backs a tile that always reports itself enabled and finished, and whose only action is
 * navigating to "DataPointContainerView" in "MiddleRegion". The navigation sends no extra
 * parameters. The open command is built on first use and reused after that. Name, description and
 * image brush can be set only from inside this class, and Model always returns null.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    using Microsoft.Practices.Prism.ViewModel;


    public class DataPointsTileViewModel : NotificationObject, IDataPointsTileViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        /// <summary>
        /// Starts null. OpenCommand fills it on first read, and every later read returns this same
        /// instance.
        /// </summary>
        private RelayCommand openCommand;

        public DataPointsTileViewModel(INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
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

        public ICommand OpenCommand
        {
            get
            {
                return openCommand ?? (openCommand = new RelayCommand(param => NavigateToDataPoints(), true));
            }
        }

        public bool IsFinished
        {
            get
            {
                return true;
            }
        }

        public string TileName
        {
            get; private set;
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
        /// Calls the parameterless PerformNavigation with a null third argument and false. Unlike
        /// the combined tile, it passes no context or breadcrumb values.
        /// </summary>
        private void NavigateToDataPoints()
        {
            this.navigationRequestPerformer.PerformNavigation("DataPointContainerView", "MiddleRegion", null, false);
        }
    }
}
