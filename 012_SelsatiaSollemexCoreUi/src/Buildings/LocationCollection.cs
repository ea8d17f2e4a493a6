using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    /// <summary>
    /// Represents an observable collection of Locations
    /// </summary>
    public class LocationCollection : Core.Contracts.ViewModelCollection<ILocationModel, ILocationViewModel>, ILocationCollection
    {
        /// <summary>
        /// Captured once at construction; a parameterless instance keeps a null id.
        /// </summary>
        private readonly IIdObject id;

        /// <summary>
        /// Leaves Models and Id null; callers must set Models before relying on it.
        /// </summary>
        public LocationCollection()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="models">ModelCollection of Locations which should be represented by the viewmodel</param>
        public LocationCollection(ModelCollection<ILocationModel> models, IViewModelCreator<ILocationModel, ILocationViewModel> viewModelCreator)
            : base(models, viewModelCreator)
        {
            Models = models;
            // Assumes the model collection is synchronized, since a null SynchronizedSource throws
            // here.
            id = models.SynchronizedSource.Id;
        }

        /// <summary>
        /// Read-only; it does not follow later changes to Models.
        /// </summary>
        public IIdObject Id => id;

        /// <summary>
        /// The decorated ObservableCollection of Models
        /// </summary>
        public ModelCollection<ILocationModel> Models { get; set; }
    }
}
