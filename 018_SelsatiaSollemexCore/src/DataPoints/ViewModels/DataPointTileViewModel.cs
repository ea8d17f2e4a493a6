/*
 * Backs a data point tile and pairs a data point type URN with its localized name. The tile view
 * model gets its settings model once from the provider and watches that model's "IsActive" so that
 * IsEnabled can be re-announced. It also re-raises every change from the tile model under the same
 * name, so IsFinished follows the tile model. OpenCommand sends the navigation request for
 * "DataPointContainerView" into "MiddleRegion".
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Entities;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.Core.DataPoints;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.BuildingBlocks.User.Models;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Enums;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Endpoints;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.ViewModelBases;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel;
using System.Windows.Input;


namespace Selsatia.Sollemex.Core.DataPoints.ViewModels
{
    public class DataPointTileViewModel : NotificationObject, ITileViewModel
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IDataPointTileModel dataPointTileModel;
        private readonly IDatapointSettingsModel model;
        private Selsatia.Sollemex.Universal.Helper.PropertyObserver<INotifyPropertyChanged> propertyObserver;

        public DataPointTileViewModel(IDatapointSettingsModelProvider provider, IPropertyObserverFactory propertyObserverFactory, INavigationRequestPerformer navigationRequestPerformer, IDataPointTileModel dataPointTileModel)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.dataPointTileModel = dataPointTileModel;
            model = provider.GetModel();
            // The cast means the settings model must implement INotifyPropertyChanged, or
            // construction throws InvalidCastException. The "IsActive" string must match the
            // model's property name for OnIsActiveChanged to fire.
            propertyObserver = propertyObserverFactory.Create<INotifyPropertyChanged>((INotifyPropertyChanged)model, "IsActive", OnIsActiveChanged);
            // Forwarding uses the original property name, so a tile model "IsFinished" change
            // reaches bindings on this view model's IsFinished.
            this.dataPointTileModel.PropertyChanged += (sender, e) => RaisePropertyChanged(e.PropertyName);
        }

        public IServiceObject Model { get { return model; } }

        public string MenuOpenString { get { return Resource.MenuOpenString; } }

        /// <summary>
        /// IsEnabled is derived from the settings model rather than stored, so its only change
        /// signal is the one raised by OnIsActiveChanged.
        /// </summary>
        public bool IsEnabled { get { return ((IDatapointSettingsModel)Model).IsActive; } }

        /// <summary>
        /// Each read of OpenCommand builds a new RelayCommand.
        /// </summary>
        public ICommand OpenCommand { get { return new RelayCommand(_ => navigationRequestPerformer.PerformNavigation("DataPointContainerView", "MiddleRegion", null, false), false); } }

        public bool IsFinished { get { return dataPointTileModel.IsFinished; } }

        /// <summary>
        /// The observed object is not needed because IsEnabled reads the model directly.
        /// </summary>
        private void OnIsActiveChanged(INotifyPropertyChanged ignore)
        {
            RaisePropertyChanged(() => IsEnabled);
        }
    }

 
    public class DataPointTypeViewModel
    {
        public DataPointTypeViewModel(string urn, IDefinitionsUrnTransformer definitionsUrnTransformer)
        {
            DataPointTypeUrn = urn;
            // The localized text is looked up once at construction. It has a public setter, so it
            // can be replaced later while the URN stays fixed.
            LocalizedDatapointType = definitionsUrnTransformer.GetLocalizedValue(DataPointTypeUrn);
        }
        public string DataPointTypeUrn { get; private set; }
        public string LocalizedDatapointType { get; set; }
    }
}
