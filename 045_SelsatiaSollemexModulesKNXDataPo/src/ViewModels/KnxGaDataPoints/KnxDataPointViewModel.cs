/*
 * Concrete KNX group address data point view model. It hands its model and services to
 * KnxDataPointViewModelBase and adds only a selection provider, a drag-and-drop message, a string
 * form and the text shown when a write group address is missing. The selection provider set in the
 * constructor decides how the drag message is built.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Prism.Events;
using System;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints
{
    /// <summary>
    /// Both IGroupAddressStyleService parameters are forwarded to the base separately, as
    /// styleService and groupAddressStyleService.
    /// </summary>
    public class KnxDataPointViewModel : KnxDataPointViewModelBase
    {
        public KnxDataPointViewModel(IKnxDataPointModel dataPointModel,
                                     ISelectionProvider<IKnxDataPointViewModel> selectedDataPointProvider,
                                     IRepositoryFactory repositoryFactory,
                                     IPropertyObserverFactory propertyObserverFactory,
                                     IDataPointPropertiesValidator validator,
                                     IKnx2GdsTypeMapper mapper,
                                     IGroupAddressStyleObserverFactory groupAddressStyleObserverFactory,
                                     IEntityAddressingScheme entityAddressingScheme,
                                     IEventAggregator eventAggregator,
                                     IGroupAddressStyleService styleService,
                                     IDataPointProducer dataPointProducer,
                                     IAsyncResultNotifier resultNotifier,
                                     Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
                                     IFeatureService featureService,
                                     IGroupAddressStyleService groupAddressStyleService)
            : base(dataPointModel, validator, mapper, groupAddressStyleObserverFactory, propertyObserverFactory, repositoryFactory, entityAddressingScheme, eventAggregator, styleService, dataPointProducer, resultNotifier, dataPointLocalizationViewModelCreator, featureService, groupAddressStyleService)
        {
            // DragDropMessage reads this provider to label drags of this item.
            SelectionProvider = selectedDataPointProvider;
        }

        /// <summary>
        /// When the provider is typed for KNX data point view models, it builds the message from
        /// this item, labelling each selected item by its model's EntityName. Otherwise the
        /// provider's own DragDropMessage is used unchanged.
        /// </summary>
        public override string DragDropMessage => 
            SelectionProvider is ISelectionProvider<IKnxDataPointViewModel> selectionProvider ? 
                selectionProvider.BuildDragDropMessage((IKnxDataPointViewModel)this, m => ((IDataPointViewModel)m).Model.EntityName) : 
                SelectionProvider.DragDropMessage;

        /// <summary>
        /// String conversion yields the same text as DisplayName.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// Supplies the localized resource text for a missing write group address; the base decides
        /// when it is shown.
        /// </summary>
        protected override string GetWriteFlagMissingMessage()
        {
            return Properties.Resources.WriteGroupAddressMissing;
        }
    }
}
