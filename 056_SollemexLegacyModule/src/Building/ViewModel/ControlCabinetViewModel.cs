/*
 * Control cabinet room view model that passes every dependency to RoomViewModelBase unchanged. It
 * adds a subtype check to type validation and leaves event aggregator subscriptions empty. A model
 * whose "Subtype" member does not convert to ControlCabinet is rejected with a
 * DynamicViewModelTypeException, so this type only ever wraps control cabinet elements.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Channels.Operations;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LegacyModule.Contracts.Building;
using Sollemex.LegacyModule.Contracts.Properties;
using Microsoft.Practices.Prism.Events;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    public class ControlCabinetViewModel : RoomViewModelBase, IControlCabinetViewModel
    {
        public ControlCabinetViewModel(IDynamicModel model, Lazy<ILocationCollection> childCollection,
            IDeviceViewModelCollection deviceCollection, IChannelViewViewModelCollection channelCollection, bool hasChilds, IActionMessage messageProvider,
            IDeviceCreateAndPairOperation deviceCreateAndPairOperation, IDeviceCreateAndAssociateOperation deviceCreateAndAssociateOperation,
            IChannelViewService channelViewCreateAndAssociateOperation, IEventAggregator eventAggregator, IViewController viewController, IDeviceMoveAssociationOperation deviceMoveAssociationOperation, IAllDevicesCollectionProvider allDeviceProvider)
            : base(model, childCollection, deviceCollection, channelCollection, hasChilds, messageProvider, deviceCreateAndPairOperation, deviceCreateAndAssociateOperation, channelViewCreateAndAssociateOperation, eventAggregator, viewController, deviceMoveAssociationOperation, allDeviceProvider)
        {
        }                     

        /// <summary>
        /// Overrides the base hook with an empty body, so this view model registers no event
        /// aggregator handlers.
        /// </summary>
        protected override void SubscribeToEventAggregator()
        {
           //not needed because it can NOT be re-sorted yet. 
        }

        /// <summary>
        /// Base validation runs first, so its checks apply before the subtype is read.
        /// </summary>
        protected override void TypeValidator(IDynamicModel newModel)
        {
            base.TypeValidator(newModel);

            // The enum's TypeDescriptor converter turns the raw "Subtype" member value into
            // TypedElementSubTypeEnum; a value it cannot convert makes ConvertFrom throw rather
            // than reach the comparison.
            var converter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
            var subType = (TypedElementSubTypeEnum)converter.ConvertFrom(newModel.GetMember("Subtype"));

            if (subType != TypedElementSubTypeEnum.ControlCabinet) 
            {
                // The message is formatted with the invariant culture from this instance, the
                // current Model and the rejected subtype.
                throw new DynamicViewModelTypeException(String.Format(
                CultureInfo.InvariantCulture, Resources.DynamicViewModelSubTypeExceptionText,
                this, Model, subType));
            }
        }
    }
}
