using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Channels.Operations;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

using System;
using System.ComponentModel;
using System.Globalization;

using Sollemex.LegacyModule.Contracts.Building;

using Microsoft.Practices.Prism.Events;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    /// <summary>
    ///     View Model class which represents model with SubType stair.
    /// </summary>
    public class StairViewModel : RoomViewModelBase, IStairViewModel
    {
        #region Constructors and destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="StairViewModel" /> class.
        /// </summary>
        /// <param name="model">
        ///     Associated model instance.
        /// </param>
        /// <param name="childCollection">
        ///     The child Collection.
        /// </param>
        /// <param name="deviceCollection">
        ///     The device Collection.
        /// </param>
        /// <param name="channelCollection">
        ///     The channel Collection.
        /// </param>
        /// <param name="hasChilds">
        ///     The has Childs.
        /// </param>
        /// <param name="messageProvider">
        ///     The message provider.
        /// </param>
        public StairViewModel(
            IDynamicModel model,
            Lazy<ILocationCollection> childCollection,
            IDeviceViewModelCollection deviceCollection,
            IChannelViewViewModelCollection channelCollection,
            bool hasChilds,
            IActionMessage messageProvider,
            IDeviceCreateAndPairOperation deviceCreateAndPairOperation,
            IDeviceCreateAndAssociateOperation deviceCreateAndAssociateOperation,
            IChannelViewService channelViewCreateAndAssociateOperation,
            IEventAggregator eventAggregator,
            IViewController viewController,
            IDeviceMoveAssociationOperation deviceMoveAssociationOperation,
            IAllDevicesCollectionProvider allDeviceProvider)
            : base(
            model,
            childCollection,
            deviceCollection,
            channelCollection,
            hasChilds,
            messageProvider,
            deviceCreateAndPairOperation,
            deviceCreateAndAssociateOperation,
            channelViewCreateAndAssociateOperation,
            eventAggregator,
            viewController,
            deviceMoveAssociationOperation,
            allDeviceProvider, 
            true)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Subscribes to event aggregator.
        /// </summary>
        protected override void SubscribeToEventAggregator()
        {
            // do nothing, an aggregator is not required at this stage.
        }

        /// <summary>
        /// Rejects a model whose Subtype is anything other than Stair.
        /// </summary>
        protected override void TypeValidator(IDynamicModel newModel)
        {
            base.TypeValidator(newModel);
            var propertyConverter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
            // Unlike the room check, the result is cast directly, so a null from the converter
            // throws here rather than being accepted.
            var subType = (TypedElementSubTypeEnum)propertyConverter.ConvertFrom(newModel.GetMember("Subtype"));

            // Any other subtype, including Room, is refused so a stair view model only ever wraps
            // a stair.
            if (subType != TypedElementSubTypeEnum.Stair)
            {
                throw new DynamicViewModelTypeException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Contracts.Properties.Resources.DynamicViewModelSubTypeExceptionText,
                        this,
                        this.Model,
                        subType));
            }
        }

        #endregion
    }
}
