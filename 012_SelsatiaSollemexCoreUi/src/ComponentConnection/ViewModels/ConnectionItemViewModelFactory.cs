/*
 * Creates connection-tree view models by delegating to injected creator functions, which carry out
 * the actual construction. Sources are created for any model with its tree level. Destinations are
 * chosen by the model's type and also receive the currently selected source model.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels
{
    public class ConnectionItemViewModelFactory : IConnectionItemViewModelFactory
    {
        /// <summary>
        /// Each creator receives the model and tree level; the destination creators also receive
        /// the selected source model.
        /// </summary>
        private readonly Func<IServiceObject, int, IConnectionSourceItemViewModel> sourceItemViewModelCreator;

        private readonly Func<IComponentModel, IServiceObject, int, IConnectionDestinationComponentViewModel> componentDestinationViewModelCreator;

        private readonly Func<ISubComponentModel, IServiceObject, int, IConnectionDestinationSubComponentViewModel> subComponentDestinationViewModelCreator;

        private readonly Func<IChannelModel, IServiceObject, int, IConnectionDestinationChannelViewModel> channelDestinationViewModelCreator;

        public ConnectionItemViewModelFactory(Func<IServiceObject, int, IConnectionSourceItemViewModel> sourceItemViewModelCreator, 
            Func<IComponentModel, IServiceObject, int, IConnectionDestinationComponentViewModel> componentDestinationViewModelCreator, 
            Func<ISubComponentModel, IServiceObject, int, IConnectionDestinationSubComponentViewModel> subComponentDestinationViewModelCreator, 
            Func<IChannelModel, IServiceObject, int, IConnectionDestinationChannelViewModel> channelDestinationViewModelCreator)
        {
            this.sourceItemViewModelCreator = sourceItemViewModelCreator;
            this.componentDestinationViewModelCreator = componentDestinationViewModelCreator;
            this.subComponentDestinationViewModelCreator = subComponentDestinationViewModelCreator;
            this.channelDestinationViewModelCreator = channelDestinationViewModelCreator;
        }

        public IConnectionSourceItemViewModel CreateSource(IServiceObject model, int treeLevel)
        {
            return this.sourceItemViewModelCreator(model, treeLevel);
        }

        /// <summary>
        /// Destinations are only built once a source is selected. Types are tested in the order
        /// component, sub-component, channel, so the first match wins if a model implements more
        /// than one of these interfaces.
        /// </summary>
        public IConnectionDestinationItemViewModel CreateDestination(IServiceObject model, IServiceObject selectedSourceModel, int treeLevel)
        {
            if (selectedSourceModel != null)
            {
                if (model is IComponentModel component)
                {
                    return this.componentDestinationViewModelCreator(component, selectedSourceModel, treeLevel);
                }
                if (model is ISubComponentModel subComponent)
                {
                    return this.subComponentDestinationViewModelCreator(subComponent, selectedSourceModel, treeLevel);
                }
                if (model is IChannelModel channel)
                {
                    return this.channelDestinationViewModelCreator(channel, selectedSourceModel, treeLevel);
                }
            }

            // Returned when no source is selected or the model is none of the three types, so
            // callers must handle a null destination.
            return null;
        }
    }
}
