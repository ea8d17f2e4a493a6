using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Models;
using Selsatia.Sollemex.Core.Channels.Operations;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

using Sollemex.LegacyModule.Contracts.Building;

using Microsoft.Practices.Prism.Events;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    /// <summary>
    ///     View Model class which represents model with SubType room.
    /// </summary>
    public class RoomViewModel : RoomViewModelBase, IRoomType
    {
        #region Constructors and destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RoomViewModel" /> class.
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
        public RoomViewModel(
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

        #region Public Properties

        /// <summary>
        ///     Gets or sets the room type.
        /// </summary>
        public TypedElementRoomSubTypeEnum RoomType
        {
            // Registers this view model once as a listener for Roomtype changes, so bindings get a
            // RoomType notification when the model changes.
            get
            {
                PropertyChangedEventManagerHelper.AddListenerOnce(this.Model, this, "Roomtype");
                var converter = TypeDescriptor.GetConverter(typeof(TypedElementRoomSubTypeEnum));
                // The model stores the room type as a string; it is converted back to the enum on
                // every read.
                return (TypedElementRoomSubTypeEnum)converter.ConvertFrom(this.Model.GetMember("Roomtype"));
            }

            // Written back as a string through the same converter, matching the form the getter
            // expects.
            set
            {
                ((dynamic)this.Model).Roomtype = TypeDescriptor.GetConverter(typeof(TypedElementRoomSubTypeEnum)).ConvertTo(value, typeof(string));
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Receives the weak event.
        /// </summary>
        /// <param name="managerType">Type of the manager.</param>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        public override bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Maps model property names to view model property names before the base class handles
            // the event.
            this.OnModelPropertyChanged(sender, e as PropertyChangedEventArgs);
            return base.ReceiveWeakEvent(managerType, sender, e);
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
        /// Rejects a model whose Subtype is anything other than Room.
        /// </summary>
        protected override void TypeValidator(IDynamicModel newModel)
        {
            base.TypeValidator(newModel);
            var propertyConverter = TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));
            // The value is not cast yet, so a null result from the converter passes without
            // throwing.
            var subType = propertyConverter.ConvertFrom(newModel.GetMember("Subtype"));
            // A missing subtype is accepted; only a present, different subtype is rejected.
            if (subType != null && (TypedElementSubTypeEnum)subType != TypedElementSubTypeEnum.Room)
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

        /// <summary>
        ///     Called when a model property changed.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="propertyChangedEventArgs">
        ///     The property changed event args.
        /// </param>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            switch (propertyChangedEventArgs.PropertyName)
            {
                // Model uses "Roomtype" while the view model exposes "RoomType", so the name is
                // translated here.
                case "Roomtype":
                    this.OnPropertyChanged("RoomType");
                    break;
            }
        }

        #endregion
    }
}
