/*
 * Wraps a component as a node in the connection-destination tree. It types the model as
 * IComponentModel and passes every argument unchanged to ConnectionDestinationItemViewModel. All
 * the work happens in that base constructor. It stores the selected source, collects child
 * destinations and reads whether the source and this component can be connected and already are.
 * It then starts observing later changes.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ComponentConnection;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Location;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Events;
using System;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels
{
    public class ConnectionDestinationComponentViewModel : ConnectionDestinationItemViewModel, IConnectionDestinationComponentViewModel
    {
        /// <summary>
        /// The base tests Model with 'as IComponentModel', so passing a component here lets it list
        /// the component's matching sub-components as children when the source is a channel or an
        /// IComponentModelBase. treeLevel is the depth of this node, and the base builds its
        /// children at treeLevel + 1.
        /// </summary>
        public ConnectionDestinationComponentViewModel(IComponentModel componentModel, IServiceObject selectedSourceModel, int treeLevel,
                                                       IApplication applicationWrapper, IVisualizationIconResolver iconResolver,
                                                       ISetCategoryAndTypeService setCategoryAndTypeService, IComponentConnectionService componentConnectionService,
                                                       IConnectionItemViewModelFactory connectionItemViewModelFactory, IEventAggregator eventAggregator,
                                                       IChannelRefService channelRefService, IComponentService componentService,
                                                       IRepositoryFactory repositoryFactory, Func<IRepository, IRepositoryWithNewItems> createRepositoryWithNewItems,
                                                       IFocusSelectionBuffer focusSelectionBuffer, IParameterValueEvaluator parameterValueEvaluator, Func<IServiceObject, ILocationInfoHelper> locationInfoHelperCreator)
            : base(componentModel, selectedSourceModel, treeLevel, applicationWrapper, iconResolver, setCategoryAndTypeService,
                   componentConnectionService, connectionItemViewModelFactory, eventAggregator, channelRefService, componentService, repositoryFactory, 

                   createRepositoryWithNewItems, focusSelectionBuffer, parameterValueEvaluator, locationInfoHelperCreator)
        {
        }
    }
}
