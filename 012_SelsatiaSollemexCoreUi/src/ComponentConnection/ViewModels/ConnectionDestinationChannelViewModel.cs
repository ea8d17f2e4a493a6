/*
 * Channel-level destination entry in the component connection tree. It declares no members of its
 * own, so all state and behaviour come from ConnectionDestinationItemViewModel. Tree level, source
 * model and services reach the base in the same order they arrive. The only argument the
 * constructor decides itself is the child-item factory.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.ComponentConnection;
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
    /// <summary>
    /// Implementing IConnectionDestinationChannelViewModel lets callers tell a channel entry apart
    /// from other destination items by type. The base class alone would not give it that identity.
    /// </summary>
    public class ConnectionDestinationChannelViewModel : ConnectionDestinationItemViewModel, IConnectionDestinationChannelViewModel
    {
        #region CTOR

        /// <summary>
        /// Passes the item factory as null to the base, so this channel item creates no child items;
        /// everything else is forwarded unchanged to ConnectionDestinationItemViewModel, which
        /// holds all behaviour, including tree level, icon resolution, repositories and focus
        /// handling.
        /// </summary>
        public ConnectionDestinationChannelViewModel(IChannelModel channelModel, IServiceObject selectedSourceModel, int treeLevel, IApplication applicationWrapper, IVisualizationIconResolver iconResolver, ISetCategoryAndTypeService setCategoryAndTypeService, IComponentConnectionService componentConnectionService, IEventAggregator eventAggregator, IChannelRefService channelRefService, IComponentService componentService, IRepositoryFactory repositoryFactory, Func<IRepository, IRepositoryWithNewItems> createRepositoryWithNewItem, IFocusSelectionBuffer focusSelectionBuffer, IParameterValueEvaluator parameterValueEvaluator, Func<IServiceObject, ILocationInfoHelper> locationInfoHelperCreator)
            : base(channelModel, selectedSourceModel, treeLevel, applicationWrapper, iconResolver, setCategoryAndTypeService, componentConnectionService, connectionItemViewModelFactory: null, eventAggregator, channelRefService, componentService, repositoryFactory, createRepositoryWithNewItem, focusSelectionBuffer, parameterValueEvaluator, locationInfoHelperCreator)
        {

        }

        #endregion //CTOR
    }
}
