/*
 * Wraps a sub-component as a node in the connection-destination tree and adds no members of its
 * own to ConnectionDestinationItemViewModel. The constructor only narrows the model type to
 * ISubComponentModel. The base constructor then collects children, reads connectable and connected
 * state against the selected source and registers observers, so all behaviour lives there.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ComponentConnection;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Location;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Events;
using System;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels
{
    public class ConnectionDestinationSubComponentViewModel : ConnectionDestinationItemViewModel, IConnectionDestinationSubComponentViewModel
    {
        /// <summary>
        /// The base chooses children by casting Model, so which children this node lists depends on
        /// whether the sub-component model implements IComponentModel or IComponentModelBase.
        /// Checking the node makes the base call ChangeReference, which saves the link between
        /// selectedSourceModel and this sub-component through a new repository.
        /// </summary>
        public ConnectionDestinationSubComponentViewModel(ISubComponentModel subComponentModel, IServiceObject selectedSourceModel, int treeLevel, IApplication applicationWrapper,
                                                          IVisualizationIconResolver iconResolver, ISetCategoryAndTypeService setCategoryAndTypeService,
                                                          IComponentConnectionService componentConnectionService, IConnectionItemViewModelFactory connectionItemViewModelFactory,
                                                          IEventAggregator eventAggregator, IChannelRefService channelRefService, IComponentService componentService,
                                                          IRepositoryFactory repositoryFactory, Func<IRepository, IRepositoryWithNewItems> createRepositoryWithNewItems,
                                                          IFocusSelectionBuffer focusSelectionBuffer, IParameterValueEvaluator parameterValueEvaluator, Func<IServiceObject, ILocationInfoHelper> locationInfoHelperCreator)
            : base(subComponentModel, selectedSourceModel, treeLevel, applicationWrapper, iconResolver, setCategoryAndTypeService,
                   componentConnectionService, connectionItemViewModelFactory, eventAggregator, channelRefService, componentService, repositoryFactory,
                   createRepositoryWithNewItems, focusSelectionBuffer, parameterValueEvaluator, locationInfoHelperCreator)
        {
        }
    }
}
