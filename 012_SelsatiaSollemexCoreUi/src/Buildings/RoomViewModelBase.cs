/*
 * Lets a room accept dragged devices, channel views and components, and creates or moves them into
 * the room's model through the injected operation services. CanDrop picks Copy, Move or None from
 * the type of the dragged item. ExecuteDrop then routes on the requested operation to
 * CreateProduct, CreateChannelView, CreateComponentWithUiHandling, MoveDevice or MoveComponent,
 * and hands anything it does not recognise to the base class. A successful create publishes a
 * SelectionChangedEvent, and on a tiny tile it also sets an action message and raises a
 * notification. Failures are reported through dialogs on the view controller or through a
 * published SetInfoMessageEvent.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using Autofac;

    using Selsatia.Sollemex.Core.Channels.Interfaces;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Device.Capability;
    using Selsatia.Sollemex.Core.Device;
    using Selsatia.Sollemex.Core.Interfaces.Model;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using Selsatia.Sollemex.Universal.Properties;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.Universal.Types.DragDrop;

    using Microsoft.Practices.Prism.Events;

    using System;
    using System.Linq;
    using System.Security.Authentication;
    using System.Windows.Input;
    using IViewModel = Selsatia.Sollemex.Core.Contracts.IViewModel;
    using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;
    using ISmartIndexCalculator = Selsatia.Sollemex.Core.Contracts.Buildings.ISmartIndexCalculator;
    using ISerializedServiceObject = Selsatia.Sollemex.Core.Contracts.ISerializedServiceObject;
    using IDeviceCreateAndPairOperation = Selsatia.Sollemex.Core.Contracts.Device.IDeviceCreateAndPairOperation;
    using IDeviceCreateAndAssociateOperation = Selsatia.Sollemex.Core.Contracts.Device.IDeviceCreateAndAssociateOperation;
    using IChannelViewTemplateModel = Selsatia.Sollemex.Core.Contracts.Channel.IChannelViewTemplateModel;
    using IChannelTransferObject = Selsatia.Sollemex.Core.Contracts.Channel.IChannelTransferObject;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    /// <summary>
    /// RoomViewModelBase
    /// </summary>
    public class RoomViewModelBase : LocationViewModelBase, IRoomViewModel
    {
        #region Fields

        /// <summary>
        /// Source of the physical devices and their sub-devices; it drives both the device-count
        /// limit and the component matching.
        /// </summary>
        private readonly IAllDevicesCollectionProvider allDeviceProvider;

        /// <summary>
        /// Used only to find sub-devices that support a component catalog item, in CanDrop and
        /// CreateComponent.
        /// </summary>
        private readonly IChannelService channelService;

        /// <summary>
        /// Creates a channel view from a template and associates it with this room's model.
        /// </summary>
        private readonly IChannelViewService channelViewCreateAndAssociateOperation;

        private readonly IComponentMoveAssociationOperation componentMoveAssociationOperation;

        private readonly IComponentService componentService;

        /// <summary>
        /// Moves an existing device, given by its model id, into this room's model when a device is
        /// dropped with Move.
        /// </summary>
        private readonly IDeviceMoveAssociationOperation devicMoveAssociationOperation;

        private readonly IDeviceCreateAndAssociateOperation deviceCreateAndAssociateOperation;

        private readonly IDeviceCreateAndPairOperation deviceCreateAndPairOperation;

        /// <summary>
        /// Shared event bus; it publishes the selection change after a create and the top info
        /// message on component errors.
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Child view models of the room; the lazily built preview collection wraps the same
        /// instance.
        /// </summary>
        private readonly Contracts.IViewModelCollection<IViewModel> itemsCollection;

        /// <summary>
        /// Holds the room's action message; after each SetMessage call the ActionMessage property
        /// change is raised so the view refreshes.
        /// </summary>
        private readonly IActionMessage messageProvider;

        /// <summary>
        /// Shows the limit, firmware and device-not-supported dialogs that CreateProduct produces.
        /// </summary>
        private readonly IViewController viewcontroller;

        /// <summary>
        /// The previewable children
        /// </summary>
        private GhostPreviewCollection previewableChildren;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RoomViewModelBase"/> class.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="viewModels">
        /// The view models.
        /// </param>
        /// <param name="hasChilds">
        /// The has childs.
        /// </param>
        /// <param name="messageProvider">
        /// The message provider.
        /// </param>
        /// <param name="deviceCreateAndPairOperation">
        /// The device create and association operation.
        /// </param>
        /// <param name="deviceCreateAndAssociateOperation">
        /// The device create and association operation.
        /// </param>
        /// <param name="channelViewCreateAndAssociateOperation">
        /// The channel and association operation.
        /// </param>
        /// <param name="eventAggregator">
        /// The event aggregator.
        /// </param>
        /// <param name="viewController">
        /// The view controller.
        /// </param>
        /// <param name="devicMoveAssociationOperation">
        /// The devic move association operation.
        /// </param>
        /// <param name="allDeviceProvider">
        /// The all device provider.
        /// </param>
        /// <param name="zoneProvider">
        /// The zone provider.
        /// </param>
        /// <param name="viewConfiguration">
        /// The view configuration.
        /// </param>
        /// <param name="channelService">
        /// The channel Service.
        /// </param>
        /// <param name="componentMoveAssociationOperation">
        /// The component move association operation.
        /// </param>
        /// <param name="moveValidator">
        /// The move validator.
        /// </param>
        /// <param name="repositoryFactory">
        /// Use for Item lookup in method GetLocationById
        /// </param>
        public RoomViewModelBase(
            ILocationModel model,
            Lazy<ILocationCollection> childCollection,
            Contracts.IViewModelCollection<IViewModel> viewModels,
            bool hasChilds,
            IActionMessage messageProvider,
            IDeviceCreateAndPairOperation deviceCreateAndPairOperation,
            IDeviceCreateAndAssociateOperation deviceCreateAndAssociateOperation,
            IChannelViewService channelViewCreateAndAssociateOperation,
            IEventAggregator eventAggregator,
            IViewController viewController,
            IDeviceMoveAssociationOperation devicMoveAssociationOperation,
            IAllDevicesCollectionProvider allDeviceProvider,
            IZoneService zoneProvider,
            IBuildingAndDevicesViewConfiguration viewConfiguration,
            IChannelService channelService,
            IComponentMoveAssociationOperation componentMoveAssociationOperation,
            IMoveValidator moveValidator,
            IRepositoryFactory repositoryFactory,
            ISmartIndexCalculator smartIndexCalculator,
            IMoveRequestExecuter moveOperation,
            IComponentService componentService)
            : base(
                model,
                childCollection,
                hasChilds,
                messageProvider,
                eventAggregator,
                zoneProvider,
                viewConfiguration,
                moveValidator,
                repositoryFactory,
                smartIndexCalculator,
                moveOperation)
        {
            // Keeps each injected service for later drop handling; the base class receives only
            // the services it takes itself.
            this.itemsCollection = viewModels;
            this.allDeviceProvider = allDeviceProvider;
            this.channelService = channelService;
            this.componentMoveAssociationOperation = componentMoveAssociationOperation;
            this.componentService = componentService;
            this.messageProvider = messageProvider;
            this.deviceCreateAndPairOperation = deviceCreateAndPairOperation;
            this.deviceCreateAndAssociateOperation = deviceCreateAndAssociateOperation;
            this.channelViewCreateAndAssociateOperation = channelViewCreateAndAssociateOperation;
            this.eventAggregator = eventAggregator;
            this.viewcontroller = viewController;
            this.devicMoveAssociationOperation = devicMoveAssociationOperation;
            // Forwards changes of the model's UiType as a UiType property change on this view
            // model, so bindings follow the model without polling.
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.UiType, _ => this.RaisePropertyChanged(() => this.UiType)).Register(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the create channel command.
        /// </summary>
        public ICommand CreateChannelCommand
        {
            // Each read builds a new RelayCommand; a parameter that is not an
            // IChannelViewTemplateModel becomes null, and CreateChannelView then returns null
            // without creating anything.
            get
            {
                return new RelayCommand(param => this.CreateChannelView(param as IChannelViewTemplateModel));
            }
        }

        /// <summary>
        /// Gets the create device command.
        /// </summary>
        public ICommand CreateDeviceCommand
        {
            // The parameter is cast to IDeviceInfo and passed to CreateProduct(IProduct); a
            // parameter of another type arrives as null.
            get
            {
                return new RelayCommand(param => this.CreateProduct(param as IDeviceInfo));
            }
        }

        /// <summary>
        /// Gets the items collection.
        /// </summary>
        public IObservableCollection ItemsCollection
        {
            get
            {
                return this.itemsCollection;
            }
        }

        /// <summary>
        /// Gets the previewable children.
        /// </summary>
        public override IGhostPreviewCollection PreviewableChildren
        {
            // Created on first read and then reused, so every caller sees the same preview wrapper
            // over itemsCollection.
            get
            {
                if (this.previewableChildren == null)
                {
                    this.previewableChildren = new GhostPreviewCollection(this.itemsCollection);
                }

                return this.previewableChildren;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The can drop.
        /// </summary>
        /// <param name="operationRequest">
        /// The operation Request.
        /// </param>
        /// <returns>
        /// The <see cref="DragDropOperations"/>.
        /// </returns>
        public new DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            // Device drags come first: catalog and discovered devices are copied (created), and
            // existing devices are moved only within the same project.
            var deviceTransferObject = operationRequest.DragItem as IDeviceTransferObject;
            if (deviceTransferObject != null)
            {
                if (deviceTransferObject.Model is IDeviceCatalogItemModel || deviceTransferObject.Model is IDiscoveredDeviceModel)
                {
                    return DragDropOperations.Copy;
                }

                // An existing device is moved only when its project id equals this room's; for
                // example, a device from another project yields None and the drop is refused.
                if (deviceTransferObject.ModelId != null)
                {
                    return deviceTransferObject.ModelId.GetProjectId() == this.Id.GetProjectId()
                               ? DragDropOperations.Move
                               : DragDropOperations.None;
                }

                return DragDropOperations.None;
            }

            // Any channel transfer object is accepted as Copy without further checks.
            if (operationRequest.DragItem is IChannelTransferObject)
            {
                return DragDropOperations.Copy;
            }

            var componentTransferObject = operationRequest.DragItem as IDeviceComponentTransferObject;
            if (componentTransferObject != null)
            {
                // Component drags are accepted as Copy only when the model is a component catalog
                // item; other component drags fall through to the later checks.
                var channelDeviceItem = componentTransferObject.Model as IComponentCatalogItemModel;
                if (channelDeviceItem != null)
                {
                    this.channelService.GetSubDevicesSupporting(channelDeviceItem).Any();
                    return DragDropOperations.Copy;
                }
            }

            var dropDataPackageDescriptor = operationRequest.DragItem as ISerializedServiceObject;
            // A serialized service object whose SourceType contains "Component" is treated as an
            // existing component and moved.
            if (dropDataPackageDescriptor != null && dropDataPackageDescriptor.SourceType.Contains("Component"))
            {
                return DragDropOperations.Move;
            }

            // This method hides the base CanDrop with new rather than overriding it, so callers
            // typed as the base class reach the base version directly.
            return base.CanDrop(operationRequest);
        }

        /// <summary>
        /// Creates the product.
        /// </summary>
        /// <param name="product">
        /// The product.
        /// </param>
        /// <returns>
        /// The <see cref="IServiceObject"/>.
        /// </returns>
        public IServiceObject CreateProduct(IProduct product)
        {
            // The device limit applies to devices only; component catalog items skip this check.
            // With MaxNumberOfDevices = 3 and three physical devices, CanAddDevice is false, so
            // the dialog appears and null is returned.
            if (!this.CanAddDevice() && !(product is IComponentCatalogItemModel))
            {
                using (MouseCursor.Create(Cursors.Arrow))
                {
                    this.viewcontroller.ShowDefaultCancelDialog(
                        string.Format(Sollemex.Resources.Resources.MaximumCountOfDevicesReached, Settings.Default.MaxNumberOfDevices, product.ProductInformation.ProductName), 
                        Sollemex.Resources.Resources.MaximumCountOfDevicesReachedForThisTypeHeader);
                }

                return null;
            }

            // The outer catch handles only DeviceCapabilityValidationException; any other
            // exception not caught in an inner block leaves this method.
            try
            {
                using (MouseCursor.Create(Cursors.Wait))
                {
                    // A catalog device with a firmware version starting "1.0" throws here; the
                    // inner catch takes only FileNotFoundException, so the exception reaches the
                    // outer catch and the device-not-supported dialog.
                    if (product is IDeviceCatalogItemModel)
                    {
                        try
                        {
                            if (((IDeviceCatalogItemModel)product).FirmwareVersion.StartsWith("1.0"))
                            {
                                throw new DeviceCapabilityValidationException((IDeviceCatalogItemModel)product);
                            }

                            return this.deviceCreateAndAssociateOperation.Execute((IDeviceCatalogItemModel)product, this.Model);
                        }
                        catch (System.IO.FileNotFoundException)
                        {
                            // A missing file ends creation quietly with null and no dialog.
                            return null;
                        }
                    }

                    // Discovered devices are created and paired; unlike the catalog branch, the
                    // firmware exception is caught inside this block.
                    if (product is IDiscoveredDeviceModel)
                    {
                        try
                        {
                            if (((IDiscoveredDeviceModel)product).FirmwareVersion.StartsWith("1.0"))
                            {
                                throw new DeviceCapabilityValidationException((IDiscoveredDeviceModel)product);
                            }

                            return this.deviceCreateAndPairOperation.Execute((IDiscoveredDeviceModel)product, this.Model);
                        }
                        catch (MissingDeviceCatalogItemException)
                        {
                            MouseCursor.Create(Cursors.Arrow);
                            this.viewcontroller.ShowDialog("AddMissingFirmwareDialog", new TypedParameter(typeof(string), ((IDiscoveredDeviceModel)product).MacAddress));
                            return null;
                        }
                        catch (DeviceCapabilityValidationException)
                        {
                            MouseCursor.Create(Cursors.Arrow);
                            this.viewcontroller.ShowDialog("AddMissingFirmwareDialog", new TypedParameter(typeof(string), ((IDiscoveredDeviceModel)product).MacAddress));
                            return null;
                        }
                        catch (AuthenticationException)
                        {
                            // An authentication failure returns null without any dialog.
                            return null;
                        }
                    }

                    // Components go through the UI-handling path, which reports its own errors as
                    // a top message.
                    if (product is IComponentCatalogItemModel)
                    {
                        return this.CreateComponentWithUiHandling((IComponentCatalogItemModel)product);
                    }
                }
            }
            catch (DeviceCapabilityValidationException e)
            {
                // The dialog text is built only when the exception carries a device with a name or
                // a firmware version; otherwise the dialog gets an empty text and false.
                if (e.Device != null && (!string.IsNullOrWhiteSpace(e.Device.EntityName) || !string.IsNullOrWhiteSpace(e.Device.FirmwareVersion)))
                {
                    // Keeps the text before the second dot, e.g. "2.3.17" gives "2.3"; a version
                    // with fewer than two dots is shown whole.
                    var firmwareVersion = e.Device.FirmwareVersion ?? string.Empty;
                    var secondDot = firmwareVersion.IndexOf('.', firmwareVersion.IndexOf('.') + 1);
                    var version = secondDot >= 0 ? firmwareVersion.Substring(0, secondDot) : firmwareVersion;
                    // The second argument is true when the shortened version starts with "1.0";
                    // for example, "1.0.5" becomes "1.0" and gives true.
                    this.viewcontroller.ShowDeviceNotSupportedDialog(e.Device.EntityName + " v" + version, version.StartsWith("1.0"));
                }
                else
                {
                    this.viewcontroller.ShowDeviceNotSupportedDialog(string.Empty, false);
                }
            }

            // Reached when the product matches none of the three kinds, or after the outer catch
            // has shown its dialog.
            return null;
        }

        /// <summary>
        /// Executes the drop.
        /// </summary>
        /// <param name="operation">
        /// The operation.
        /// </param>
        public new System.Threading.Tasks.Task ExecuteDrop(IDragDropOperationArgs operation)
        {
            // All work here runs synchronously; the returned task has already completed.
            switch (operation.Request)
            {
                case DragDropOperations.Copy:
                    // A device copy creates the product and publishes the result even when it is
                    // null; the action message is set only on success.
                    var productDevice = operation.DragItem as IDeviceTransferObject;
                    if (productDevice != null)
                    {
                        var serviceObject = this.CreateProduct(productDevice.Model);
                        this.NotifyMessage(serviceObject != null, productDevice, serviceObject);
                    }
                    else if (operation.DragItem is IChannelTransferObject)
                    {
                        var channelViewTransferObject = operation.DragItem as IChannelTransferObject;
                        // The channel view is passed as the service object, so NotifyMessage
                        // publishes a selection change for it.
                        var channelView = this.CreateChannelView(channelViewTransferObject.Model);
                        this.NotifyMessage(channelView != null, channelViewTransferObject, channelView);
                    }
                    else if (operation.DragItem is IDeviceComponentTransferObject)
                    {
                        var channelTransferObject = operation.DragItem as IDeviceComponentTransferObject;
                        var channelDeviceItem = channelTransferObject.Model as IComponentCatalogItemModel;
                        // No transfer object is passed, so NotifyMessage is not called from this
                        // path and success gives no action message.
                        this.CreateComponentWithUiHandling(channelDeviceItem);
                    }
                    else
                    {
                        base.ExecuteDrop(operation);
                    }

                    break;
                case DragDropOperations.Move:
                    // Device drags are tested before the serialized component descriptor, so a
                    // drag item of both types is moved as a device.
                    var deviceTransferObject = operation.DragItem as IDeviceTransferObject;
                    var dropDataPackageDescriptor = operation.DragItem as ISerializedServiceObject;
                    if (deviceTransferObject != null)
                    {
                        this.MoveDevice(deviceTransferObject);
                    }
                    else if (dropDataPackageDescriptor != null && dropDataPackageDescriptor.SourceType.Contains("Component"))
                    {
                        this.MoveComponent(dropDataPackageDescriptor);
                    }
                    else
                    {
                        base.ExecuteDrop(operation);
                    }

                    break;
                default:
                    // None and any other request are left entirely to the base class.
                    base.ExecuteDrop(operation);
                    break;
            }

            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Creates the dragged product in this room; the properties and the physical device id are
        /// not used here.
        /// </summary>
        public override System.Threading.Tasks.Task<IServiceObject> CreateProduct(object product, System.Collections.Generic.IDictionary<string, string> properties, Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject physicalDeviceId = null)
        {
            // Wraps the synchronous overload; an object that is not an IProduct arrives as null.
            return System.Threading.Tasks.Task.FromResult(this.CreateProduct(product as IProduct));
        }

        /// <summary>
        /// The set action message.
        /// </summary>
        /// <param name="resourceName">
        /// The resource Name.
        /// </param>
        /// <param name="target">
        /// The target.
        /// </param>
        public void SetActionMessage(string resourceName, IRoomViewModel target)
        {
            // The true flag is passed through to SetMessage unchanged; the property change is
            // raised only when a message is present afterwards.
            this.messageProvider.SetMessage(resourceName, target, true);
            if (this.ActionMessage != null)
            {
                this.RaisePropertyChanged(() => this.ActionMessage);
            }
        }

        #endregion

        #region Methods

        private IServiceObject CreateComponentWithUiHandling(IComponentCatalogItemModel channelCatalogItemModel, IDeviceComponentTransferObject transferObject = null)
        {
            // The component is refused unless exactly one physical device matches the component's
            // system type; Single throws unless exactly one of its sub-devices matches.
            var matchingDevices = this.allDeviceProvider.GetAllPhysicalDevices().Where(d => d.SystemType.Equals(channelCatalogItemModel.SystemType)).ToList();
            // Zero matches and two or more matches are both refused with the same top error
            // message.
            if (matchingDevices.Count != 1)
            {
                this.SetTopMessage(Resources.Resources.CouldNotAddComponent, InfoMessageEventLevel.Error);
                return null;
            }

            var devices = matchingDevices[0];
            var subDevices = this.allDeviceProvider.GetSubDevices<IDeviceModel>(devices).Single(d => d.SystemType.Equals(channelCatalogItemModel.SystemType));
            // A null answer from CanCreate ends the method with null and shows no message.
            var componentRestrictionService = this.componentService.CanCreate(channelCatalogItemModel.ComponentUrn, subDevices);
            if (componentRestrictionService != null)
            {
                if (componentRestrictionService.RestrictionOk)
                {
                    // CreateComponent picks its own target, the first sub-device from
                    // channelService that supports the item, rather than the sub-device found
                    // above.
                    var createComponent = this.CreateComponent(channelCatalogItemModel);
                    if (transferObject != null)
                    {
                        this.NotifyMessage(createComponent != null, transferObject, createComponent);
                    }

                    if (createComponent == null)
                    {
                        this.SetTopMessage(Sollemex.Resources.Resources.CouldNotAddComponent, InfoMessageEventLevel.Error);
                    }

                    return createComponent;
                }

                // When the restriction fails, the service's own error text is shown as a top error
                // message.
                this.SetTopMessage(componentRestrictionService.RestrictionErrorMessage, InfoMessageEventLevel.Error);
            }

            return null;
        }

        private bool CanAddDevice()
        {
            // Counts all physical devices against the configured maximum; the check is strict, so
            // creation stops once the count equals the maximum.
            return this.allDeviceProvider.GetAllPhysicalDevices().Count() < Settings.Default.MaxNumberOfDevices;
        }

        private IChannelView CreateChannelView(IChannelViewTemplateModel channelViewInfo)
        {
            // A null template creates nothing and returns null.
            return channelViewInfo != null ? this.channelViewCreateAndAssociateOperation.CreateChannel(channelViewInfo, this.Model) : null;
        }

        private IComponentModel CreateComponent(IComponentCatalogItemModel channelDeviceItem)
        {
            if (channelDeviceItem != null)
            {
                // When no sub-device supports the item, null is returned and the caller shows its
                // error message.
                var device = this.channelService.GetSubDevicesSupporting(channelDeviceItem).FirstOrDefault();
                if (device != null)
                {
                    return this.componentService.Create(channelDeviceItem, device, this.Model);
                }
            }

            return null;
        }

        private void MoveComponent(ISerializedServiceObject component)
        {
            // The cursor change lasts only for the move; the component is identified by its
            // service id.
            using (MouseCursor.Create())
            {
                this.componentMoveAssociationOperation.Execute(component.Id, this.Model);
            }
        }

        private void MoveDevice(IDeviceTransferObject deviceInfo)
        {
            using (MouseCursor.Create())
            {
                // Moves the device by model id into this room's model.
                this.devicMoveAssociationOperation.Execute(deviceInfo.ModelId, this.Model);
            }

            // On a tiny tile, null resolves to the non-generic overload, so the Device resource
            // text is set as the message and a notification follows.
            if (this.IsTinyTile)
            {
                this.SetActionMessage(null, Sollemex.Resources.Resources.Device);
                this.OnNotification(new NotifyActionPerformedEventArgs());
            }
        }

        private void NotifyMessage(bool objectWasAdded, ITransferObject transferObject, IServiceObject serviceObject)
        {
            // The selection change is published even when nothing was added, in which case the
            // payload is null.
            this.eventAggregator.GetEvent<SelectionChangedEvent>().Publish(new SelectionChangedEventArgs(serviceObject));
            if (objectWasAdded && this.IsTinyTile)
            {
                // An ITransferObject resolves to the generic overload; a non-null template makes
                // SetMessage use the template rather than the name.
                this.SetActionMessage(transferObject, transferObject.Name);
                this.OnNotification(new NotifyActionPerformedEventArgs());
            }
        }

        private void SetTopMessage(string message, InfoMessageEventLevel errorAvailable = InfoMessageEventLevel.Full)
        {
            // Publishes only when the aggregator returns an event instance; the default level is
            // Full.
            var setInfoMessageEvent = this.eventAggregator.GetEvent<SetInfoMessageEvent>();
            if (setInfoMessageEvent != null)
            {
                setInfoMessageEvent.Publish(new SetInfoMessageEventArgs(message, errorAvailable));
            }
        }

        /// <summary>
        /// Same logic as the generic overload, but typed for device transfer objects; a null
        /// template makes the message come from the resource text.
        /// </summary>
        private void SetActionMessage(IDeviceTransferObject template, string provMessage)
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
                this.RaisePropertyChanged(() => this.ActionMessage);
            }
        }

        /// <summary>
        /// Serves transfer objects of any kind; a null template falls back to the text message with
        /// the flag set to true.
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
                this.RaisePropertyChanged(() => this.ActionMessage);
            }
        }

        #endregion
    }
}
