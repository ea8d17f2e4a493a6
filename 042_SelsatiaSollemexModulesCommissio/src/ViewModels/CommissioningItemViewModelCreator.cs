/*
 * Fits a factory delegate to the view-model creator interface. Create hands the model straight to
 * the delegate given at construction, so how a view model is built depends wholly on that
 * delegate.
 */
using System;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.Commissioning.ViewModels
{
    public class CommissioningItemViewModelCreator : IViewModelCreator<ICommissioningItemModel, ICommissioningItemViewModel>
    {
        private readonly Func<ICommissioningItemModel, ICommissioningItemViewModel> creator;

        public CommissioningItemViewModelCreator(Func<ICommissioningItemModel, ICommissioningItemViewModel> creator)
        {
            this.creator = creator;
        }

        public ICommissioningItemViewModel Create(ICommissioningItemModel model)
        {
            return creator(model);
        }
    }
}
