/*
 * Incarnator for final-navigation-step view models keyed by service objects. It adds no behaviour
 * of its own and passes the creation delegate and object cache straight to ViewModelIncarnator.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class FinalNavigationStepViewModelBaseIncarnator : ViewModelIncarnator<IFinalNavigationStepViewModelBase, IServiceObject>
    {
        public FinalNavigationStepViewModelBaseIncarnator(Func<IServiceObject, IFinalNavigationStepViewModelBase> createViewModel, IObjectCacheFacade objectCache) : base(createViewModel, objectCache)
        {
        }
    }
}
