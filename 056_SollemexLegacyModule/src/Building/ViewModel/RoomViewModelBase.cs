/*
 * Room-like element view model that merges its device and channel view models into one observable
 * items collection and keeps it in step through CollectionChanged handlers on both sources. Drag
 * and drop is split between CanDrop, which chooses an operation, and ExecuteDrop, which carries it
 * out. Devices are created from catalog or discovered entries under a per-type limit, existing
 * devices are moved within the same project, and channels are created from templates. After a
 * create, the id last recorded by the collection handler is published as the new selection, and a
 * tiny tile also gets an action message and a flash. Drags it does not handle fall through to
 * TypedElementBase.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Channels.Operations;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Device;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Properties;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Universal.Types.DragDrop;
using Sollemex.LegacyModule.Contracts.Building;
using Sollemex.LegacyModule.Contracts.Properties;
using Microsoft.Practices.Prism.Events;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    public class RoomViewModelBase : TypedElementBase, IRoomViewModel
    {
        private readonly IDeviceViewModelCollection deviceCollection;
        private readonly IChannelViewViewModelCollection channelCollection;
        private readonly IActionMessage messageProvider;
        private readonly IDeviceCreateAndPairOperation deviceCreateAndPairOperation;
        private readonly IDeviceCreateAndAssociateOperation deviceCreateAndAssociateOperation;
        private readonly IDeviceMoveAssociationOperation devicMoveAssociationOperation;
        private readonly IChannelViewService channelViewCreateAndAssociateOperation;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Holds the device and channel view models together; filled once by RefreshItemCollection,
        /// then updated item by item by InputCollectionChanged.
        /// </summary>
        private ViewModelCollection<Selsatia.Sollemex.Universal.Interfaces.IObservableServiceObject, IViewModel> itemsCollection;
        private GhostPreviewCollection previewableChildren;
        /// <summary>
        /// Id of the item most recently added to or removed from either source collection;
        /// NotifyMessage publishes it as the selection.
        /// </summary>
        private IIdObject newObjectId;
        private IViewController viewcontroller;
        private IAllDevicesCollectionProvider allDeviceProvider;

        public RoomViewModelBase(IDynamicModel model, Lazy<ILocationCollection> childCollection,
            IDeviceViewModelCollection deviceCollection, IChannelViewViewModelCollection channelCollection, 
            bool hasChilds, IActionMessage messageProvider, IDeviceCreateAndPairOperation deviceCreateAndPairOperation,
            IDeviceCreateAndAssociateOperation deviceCreateAndAssociateOperation, IChannelViewService channelViewCreateAndAssociateOperation,
            IEventAggregator eventAggregator, IViewController viewController, IDeviceMoveAssociationOperation devicMoveAssociationOperation, 
            IAllDevicesCollectionProvider allDeviceProvider, bool applySorting = true)
            : base(model, childCollection, hasChilds, messageProvider, eventAggregator, applySorting)
        {
            this.deviceCollection = deviceCollection;
            this.channelCollection = channelCollection;
            // Builds and fills the merged collection from both sources before the change handlers
            // are attached below.
            CreateItemCollection();
            this.allDeviceProvider = allDeviceProvider;

            this.messageProvider = messageProvider;
            this.deviceCreateAndPairOperation = deviceCreateAndPairOperation;
            this.deviceCreateAndAssociateOperation = deviceCreateAndAssociateOperation;
            this.channelViewCreateAndAssociateOperation = channelViewCreateAndAssociateOperation;
            this.eventAggregator = eventAggregator;
            viewcontroller = viewController;
            this.devicMoveAssociationOperation = devicMoveAssociationOperation;

            // Both sources share one handler, so later additions and removals in either one are
            // mirrored into itemsCollection.
            this.deviceCollection.CollectionChanged += InputCollectionChanged;
            this.channelCollection.CollectionChanged += InputCollectionChanged;
        }

        public IObservableCollection ItemsCollection
        {
            get
            {
                // Recreates and refills the collection lazily if the field is null at the time of
                // access.
                if (this.itemsCollection == null)
                {
                    CreateItemCollection();
                }
                return this.itemsCollection;
            }
        }

        public TypedElementRoomSubTypeEnum RoomType { get; set; }

        public override IGhostPreviewCollection PreviewableChildren
        {
            get 
            { 
                // Built on first access around the current itemsCollection instance and then
                // reused.
                if (this.previewableChildren == null)
                {
                    this.previewableChildren = new GhostPreviewCollection(itemsCollection);
                }

                return this.previewableChildren; 
            }
        }

        #region ICommand

        public ICommand CreateDeviceCommand 
        { 
            get
            {
                // A new RelayCommand is returned on every read; the parameter is cast with as, so
                // a value of another type arrives as null.
                return new RelayCommand(param => this.CreateDevice(param as IDeviceInfo), false);
            }
        }

        public ICommand CreateChannelCommand
        {
            get
            {
                // CreateChannel ignores a null template, so a parameter of the wrong type does
                // nothing.
                return new RelayCommand(param => this.CreateChannel(param as IChannelViewTemplateModel), false);
            }
        }

        #endregion

        public void SetActionMessage(string resourceName, IRoomViewModel target)
        {
            // Passes false as the provider flag, where the private overloads pass true for plain
            // text; the change is raised only if a message ends up set.
            this.messageProvider.SetMessage(resourceName, target, false);
            if (this.ActionMessage != null)
            {
                this.OnPropertyChanged("ActionMessage");
            }
        }

        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            var deviceTransferInfo = operationRequest.DragItem as IDeviceTransferObject;
            if (deviceTransferInfo != null)
            {
                // Catalog items and discovered devices are new, so dropping them means creating a
                // device here.
                if (deviceTransferInfo.Model is IDeviceCatalogItemModel || deviceTransferInfo.Model is IDiscoveredDeviceModel)
                {
                    return DragDropOperations.Create;
                }

                // Example: a device with a ModelId from another project gives None, one from this
                // project gives Move, and one with no ModelId gives None.
                if (deviceTransferInfo.ModelId != null)
                {
                    if (deviceTransferInfo.ModelId.GetProjectId() != Id.GetProjectId())
                    {
                        return DragDropOperations.None;
                    }
                   
                    return DragDropOperations.Move;
                } 
                return DragDropOperations.None;
            }

            var channelViewInfo = operationRequest.DragItem as IChannelTransferObject;
            if (channelViewInfo != null)
            {
                // Any channel drag is accepted as a create, without a project check.
                return DragDropOperations.Create;
            }

            return base.CanDrop(operationRequest);
        }

        public void ExecuteDrop(IDragDropOperationArgs operation)
        {
            switch (operation.Request)
            {
                // Move is handled here only for device drags; any other drag item goes to the base
                // implementation.
                case DragDropOperations.Move:
                    var deviceInfo = operation.DragItem as IDeviceTransferObject;
                    if (deviceInfo != null)
                    {
                        MoveDevice(deviceInfo);
                        return;
                    }

                    base.ExecuteDrop(operation);
                    return;
                
                case DragDropOperations.Create:
                    // In a Create, a device drag wins; otherwise a channel drag is handled, and
                    // anything else goes to the base.
                    var deviceTransferObject = operation.DragItem as IDeviceTransferObject;
                    if (deviceTransferObject == null)
                    {
                        var channelInfo = operation.DragItem as IChannelTransferObject;
                        if (channelInfo != null)
                        {
                            var channelViewInfo = operation.DragItem as IChannelTransferObject;
                            CreateChannel(channelViewInfo.Model);
                            // A channel drop always reports success, because CreateChannel returns
                            // nothing to check.
                            NotifyMessage(true, channelViewInfo);
                            return;
                        }
                        base.ExecuteDrop(operation);
                        return;
                    }

                    var hasCreatedDevice = CreateDevice(deviceTransferObject.Model);
                    // The result of CreateDevice decides whether the tiny-tile message and flash
                    // follow; the selection event is published either way.
                    NotifyMessage(hasCreatedDevice, deviceTransferObject);
                    return;
            }
            // Operations other than Move and Create go straight to the base handler.
            base.ExecuteDrop(operation);
        }

        public bool CreateDevice(IDeviceInfo deviceInfo)
        {
            // Checked before any work; a blocked create shows the limit dialog under an arrow
            // cursor and returns false.
            if (!CanAddDevice(deviceInfo.Type))
            {
                using (MouseCursor.Create(System.Windows.Input.Cursors.Arrow))
                {
                    viewcontroller.ShowDefaultCancelDialog(string.Format(Resources.MaximumCountOfDevicesReachedForThisType, Settings.Default.MaxNumberOfDevices, deviceInfo.ProductInformation.ProductName), Resources.MaximumCountOfDevicesReachedForThisTypeHeader);
                }
                return false;
            }
            try
            {
                using (MouseCursor.Create(System.Windows.Input.Cursors.Wait))
                {
                    // Catalog entries are created and associated with this model, discovered
                    // devices are created and paired; any other IDeviceInfo creates nothing and
                    // still reaches return true.
                    if (deviceInfo is IDeviceCatalogItemModel)
                    {
                        this.deviceCreateAndAssociateOperation.Execute(deviceInfo as IDeviceCatalogItemModel, this.Model);
                    }
                    else if (deviceInfo is IDiscoveredDeviceModel)
                    {
                        try
                        {
                            this.deviceCreateAndPairOperation.Execute(deviceInfo as IDiscoveredDeviceModel, this.Model);
                        }
                        catch (MissingDeviceCatalogItemException ex)
                        {
                            // Switches the cursor back to an arrow before the firmware dialog,
                            // which receives the exception's FirmwareVersion as a string
                            // parameter.
                            MouseCursor.Create(System.Windows.Input.Cursors.Arrow);

                            viewcontroller.ShowDialog("AddMissingFirmwareDialog", new Autofac.TypedParameter(typeof(string), ex.FirmwareVersion));
                            return false;
                        }
                    }
                }
            }
            catch(Selsatia.Sollemex.Core.Contracts.Device.Capability.DeviceCapabilityValidationException)
            {
                viewcontroller.ShowDeviceNotSupportedDialog();
                return false;
            }
            return true;
        }

        protected override void SubscribeToEventAggregator()
        {
        }

        private bool CanAddDevice(string type)
        {
            // Counts across all physical devices, not just this room; e.g. with a limit of 10 and
            // 10 devices of the type already present, 10 < 10 is false and the create is blocked.
            return this.GetCountOfSpecificDeviceType(type) < Settings.Default.MaxNumberOfDevices;
        }

        private void CreateItemCollection()
        {
            this.itemsCollection = new ViewModelCollection<Selsatia.Sollemex.Universal.Interfaces.IObservableServiceObject, IViewModel>();
            RefreshItemCollection();
        }

        private void RefreshItemCollection()
        {
            // Fills only an existing, still empty collection, so repeated calls never add items
            // twice.
            if (itemsCollection == null || itemsCollection.Any())
            {
                return;
            }

            // A source is copied in only when its Id is set; the channel source is also allowed to
            // be null.
            if (deviceCollection.Id != null)
            {
                itemsCollection.AddRange(deviceCollection);
            }

            if (channelCollection != null && channelCollection.Id != null)
            {
                itemsCollection.AddRange(channelCollection);
            }
        }

        private int GetCountOfSpecificDeviceType(string type)
        {
            return allDeviceProvider.GetAllPhysicalDevices().Count(dm => dm.Type == type);
        }

        private void MoveDevice(IDeviceTransferObject deviceInfo)
        {
            using (MouseCursor.Create(null))
            {
                // The operation gets the dragged device's ModelId and this room's model as the new
                // location.
                this.devicMoveAssociationOperation.Execute(deviceInfo.ModelId, this.Model);
            }

            if (this.IsTinyTile)
            {
                // Passing no template selects the text-only overload, so the provider receives the
                // Resources.Device text.
                this.SetActionMessage(null, Resources.Device);
                this.OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Flash));
            }
        }

        private void CreateChannel(IChannelViewTemplateModel channelViewInfo)
        {
            if (channelViewInfo != null)
            {
                channelViewCreateAndAssociateOperation.CreateChannel(channelViewInfo, Model);
            }
        }

        private void SetActionMessage(IDeviceTransferObject template, string provMessage)
        {
            if (template == null)
            {
                // Without a template, the text is set with the flag true; with one, the provider
                // builds the message from the template.
                this.messageProvider.SetMessage(provMessage, this, true);
            }
            else
            {
                this.messageProvider.SetMessage(template, this);
            }
            if (this.ActionMessage != null)
            {
                this.OnPropertyChanged("ActionMessage");
            }
        }

        /// <summary>
        /// The generic form accepts any ITransferObject, which is how NotifyMessage reports channel
        /// as well as device drops.
        /// </summary>
        private void SetActionMessage<T>(T template, string provMessage) where T : class, ITransferObject
        {
            if (template == null)
            {
                this.messageProvider.SetMessage(provMessage, this, true);
            }
            else
            {
                this.messageProvider.SetMessage(template, this);
            }
            if (this.ActionMessage != null)
            {
                this.OnPropertyChanged("ActionMessage");
            }
        }

        private void InputCollectionChanged(
                        object sender,
                        NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first item of NewItems or OldItems is examined, and actions other
                    // than Add and Remove leave the merged collection unchanged.
                    var aviewModel = e.NewItems[0] as IViewModel;
                    if (aviewModel != null)
                    {
                        newObjectId = aviewModel.Id;
                        // The Contains check stops a view model that is already present from being
                        // added a second time.
                        if (!this.itemsCollection.Contains(aviewModel))
                        {
                            this.itemsCollection.Add(aviewModel);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    var rviewModel = e.OldItems[0] as IViewModel;
                    if (rviewModel != null)
                    {
                        // A removal also overwrites newObjectId, so a later NotifyMessage would
                        // publish the removed item's id.
                        newObjectId = rviewModel.Id;
                        if (this.itemsCollection.Contains(rviewModel))
                        {
                            this.itemsCollection.Remove(rviewModel);
                        }
                    }
                    break;
            }
        }

        private void NotifyMessage(bool objectWasAdded, ITransferObject transferObject)
        {
            // Published on every call, even when nothing was created, using whatever id the
            // collection handler recorded last.
            eventAggregator.GetEvent<SelectionChangedEvent>().Publish(new SelectionChangedEventArgs(newObjectId));
            // Only tiny tiles show the action message and flash, and only after a successful
            // create.
            if (objectWasAdded && this.IsTinyTile)
            {
                this.SetActionMessage(transferObject, string.Empty);
                this.OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.Flash));
            }
        }
    }
}
