/*
 * Creates one group address view model by asking the generic factory for an
 * IGroupAddressViewModel, handing over the model as an Autofac typed parameter.
 */
using Autofac;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.GaInformations
{
    public class GroupAddressViewModelCreator : IViewModelCreator<IGroupAddressModel, IGroupAddressViewModel>
    {
        private readonly IGenericFactory factory;

        public GroupAddressViewModelCreator(IGenericFactory factory)
        {
            this.factory = factory;
        }

        public IGroupAddressViewModel Create(IGroupAddressModel model)
        {
            // A TypedParameter is matched by type, so the model is supplied wherever an
            // IGroupAddressModel argument is needed.
            var addressModelParameter = new TypedParameter(typeof(IGroupAddressModel), model);

            var dataModel = factory.Create<IGroupAddressViewModel>(addressModelParameter);

            return dataModel;
        }
    }
}
