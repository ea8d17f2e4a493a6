/*
 * Supplies the list of commissioning item view models: the models from the item model provider are
 * wrapped through the collection factory, and each view model is then given the process that the
 * commissioning service returns for its model.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.Commissioning.ViewModels
{
    public class CommissioningItemViewModelProvider : ICommissioningItemViewModelProvider
    {
        private readonly IViewModelCollectionFactory<ICommissioningItemModel, ICommissioningItemViewModel>
            viewModelCollectionFactory;

        private readonly ICommissioningItemModelProvider provider;
        private readonly ICommissioningService commissioningService;

        public CommissioningItemViewModelProvider(
            IViewModelCollectionFactory<ICommissioningItemModel, ICommissioningItemViewModel>
                viewModelCollectionFactory, ICommissioningItemModelProvider provider, ICommissioningService commissioningService)
        {
            this.viewModelCollectionFactory = viewModelCollectionFactory;
            this.provider = provider;
            this.commissioningService = commissioningService;
        }

        /// <summary>
        /// Each read calls the factory again on the current CommissioningItems and looks up every
        /// item's process anew, so repeated reads repeat all that work and may return a different
        /// collection.
        /// </summary>
        public Selsatia.Sollemex.Core.Contracts.IViewModelCollection<ICommissioningItemViewModel> CommissiongList
        {
            get
            {
                var result = viewModelCollectionFactory.Create(provider.CommissioningItems);
                result.ForEach(vm =>
                {
                    vm.Process = commissioningService.GetProcess(vm.Model);
                });
                return result;
            }
        }
    }
}
