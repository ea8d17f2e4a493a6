/*
 * Holds function tile view models built from function models, like the other ViewModelCollection
 * types. It also carries an identifier that the factory takes from the source collection's Id.
 */
namespace Selsatia.Sollemex.Core.Ui.Channels
{
    using System.Collections.Generic;
    using Contracts;
    using Contracts.Channel;
    using ConfigurationServiceClient.Contracts;
    using Contracts.Device.ViewModel;
    using Interfaces.ViewModel;
    using Universal.Interfaces;
    using Universal.Interfaces.Helper;
    using Universal.Collections;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    /// <summary>
    /// Hosting the <see cref="IFunctionTileViewModel"/> objects of an <see cref="IChannelViewModel"/>
    /// </summary>
    public class FunctionViewModelCollection :
        Contracts.ViewModelCollection<IFunctionModel, IFunctionTileViewModel>, 
        IFunctionViewModelCollection
    {
        private readonly IIdObject id;

        public FunctionViewModelCollection(
            IEnumerable<IFunctionModel> models,
            IViewModelCreator<IFunctionModel, IFunctionTileViewModel> viewModelCreator,
            IIdObject id) : base(models, viewModelCreator)
        {
            // Stored once at construction and exposed unchanged through Id.
            this.id = id;
        }

        public IIdObject Id => this.id;
    }
}
