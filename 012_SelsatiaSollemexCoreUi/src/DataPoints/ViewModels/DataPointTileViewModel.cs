/*
 * Tile whose OpenCommand navigates to "DataPointContainerView" in "MiddleRegion" and whose
 * IsFinished comes from the tile model. Every PropertyChanged of the model is raised again here
 * under the same name, so bindings to IsFinished update.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels
{
    using System.Windows.Input;
    using System.Windows.Media;

    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
    using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
    using Selsatia.Sollemex.Core.Interfaces.DataPoints;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    
    using Microsoft.Practices.Prism.ViewModel;

    public class DataPointTileViewModel : NotificationObject, ITileViewModel
    {
        #region fields

        private readonly INavigationRequestPerformer navigationRequestPerformer;

        private readonly IDataPointTileModel dataPointTileModel;

        #endregion

        public DataPointTileViewModel(INavigationRequestPerformer navigationRequestPerformer, IDataPointTileModel dataPointTileModel)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.dataPointTileModel = dataPointTileModel;
            // The lambda keeps this view model reachable from the model for as long as the model
            // lives.
            this.dataPointTileModel.PropertyChanged += (sender, e) => RaisePropertyChanged(e.PropertyName);
        }


        #region implementation of ITileViewModel

        public IModuleSettingsModel Model
        {
            // This tile always reports no settings model.
            get { return null; }
        }

        public string MenuOpenString
        {
            get { return Sollemex.Resources.Resources.MenuOpenString; }
        }

        public string Loading
        {
            get { return Sollemex.Resources.Resources.Loading; }
        }
               
        public bool IsEnabled
        {
            get { return true; }
        }

        public ICommand OpenCommand
        {
            // A new command is created on every read of the property.
            get { return new RelayCommand(_ => this.navigationRequestPerformer.PerformNavigation("DataPointContainerView", "MiddleRegion", null, false), false); }
        }

        public bool IsFinished
        {
            get
            {
                return dataPointTileModel.IsFinished;
            }
        }

        public string TileName { get; private set; }

        public string TileDescription { get; private set; }

        public Brush TileImageBrush { get; private set; }

        #endregion
    }
}
