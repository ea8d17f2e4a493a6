/*
 * Adapts a factory delegate to the view-model creator interface: Create passes each component
 * model straight to the delegate and returns whatever tile view model it builds, with no caching
 * between calls.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Ui.Interfaces.Components;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Ui.Components
{
    public class ComponentTileViewModelCreator : IViewModelCreator<IComponentModel, IComponentTileViewModel>
    {
        /// <summary>
        /// Nothing here checks the delegate for null; a null delegate makes Create throw
        /// NullReferenceException.
        /// </summary>
        private readonly Func<IComponentModel, IComponentTileViewModel>
            componentTileViewModelCreator;

        public ComponentTileViewModelCreator(Func<IComponentModel, IComponentTileViewModel>
            componentTileViewModelCreator)
        {
            this.componentTileViewModelCreator = componentTileViewModelCreator;
        }

        public IComponentTileViewModel Create(IComponentModel model)
        {
            return
                componentTileViewModelCreator.Invoke(model);
        }
    }
}
