/*
 * Turns a product dropped onto a building location into a created service object, and reports
 * failures to the user. Create checks the dropped object's type. A location is returned as it is.
 * Package device models go to the associate operation and discovered devices go to the pair
 * operation. Alarm, plain and sub-component models go through CreateComponentWithUiHandling, and
 * function channel models go through CreateFunctionWithUiHandling. Errors are shown as dialogs
 * through the view controller or the dialog creator, or published as an error top message on the
 * event aggregator. Creation then yields null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using System.Windows.Input;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Capability;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;

using Prism.Events;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using Resources = Selsatia.Sollemex.Resources.Resources;
    using MissingDeviceCatalogItemException = Selsatia.Sollemex.Universal.Exceptions.MissingDeviceCatalogItemException;
    using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    internal class ProductFactory : IProductFactory
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ProductFactory));

        private readonly IMouseCursorFactory mouseCursorFactory;

        private readonly IDeviceCreateAndAssociateOperation deviceCreateAndAssociateOperation;

        private readonly IDeviceCreateAndPairOperation deviceCreateAndPairOperation;

        /// <summary>
        /// Builds a new message dialog each time a pairing failure has to be shown.
        /// </summary>
        private readonly Func<IDialogBase> messageDialogCreator;

        private readonly IViewController viewController;

        private readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Supplies physical devices and their sub-devices, which are used to match components and
        /// functions to hardware.
        /// </summary>
        private readonly IDevicesCollectionProvider allDeviceProvider;

        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;

        private readonly IAlarmComponentService alarmComponentService;

        private readonly IComponentHandler componentHandler;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly ILocalizationService localizationService;

        private readonly IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory;

        private readonly IFunctionService functionService;

        private readonly IDeviceFeatureLicensingDialogFactory dialogFactory;

        public ProductFactory(
            IMouseCursorFactory mouseCursorFactory,
            IDeviceCreateAndAssociateOperation deviceCreateAndAssociateOperation,
            IDeviceCreateAndPairOperation deviceCreateAndPairOperation,
            Func<IDialogBase> messageDialogCreator,
            IViewController viewController,
            IEventAggregator eventAggregator,
            IDevicesCollectionProvider allDeviceProvider,
            IAvailableDevicePackageCollection availableDevicePackageCollection,
            IAlarmComponentService alarmComponentService,
            IComponentHandler componentHandler,
            IRepositoryFactory repositoryFactory,
            ILocalizationService localizationService,
            IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory,
            IFunctionService functionService,
            IDeviceFeatureLicensingDialogFactory dialogFactory)
        {
            this.mouseCursorFactory = mouseCursorFactory;
            this.deviceCreateAndAssociateOperation = deviceCreateAndAssociateOperation;
            this.deviceCreateAndPairOperation = deviceCreateAndPairOperation;
            this.messageDialogCreator = messageDialogCreator;
            this.viewController = viewController;
            this.eventAggregator = eventAggregator;
            this.allDeviceProvider = allDeviceProvider;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
            this.alarmComponentService = alarmComponentService;
            this.componentHandler = componentHandler;
            this.repositoryFactory = repositoryFactory;
            this.localizationService = localizationService;
            this.deviceFeatureLicenseServiceFactory = deviceFeatureLicenseServiceFactory;
            this.functionService = functionService;
            this.dialogFactory = dialogFactory;
        }

        /// <summary>
        /// Returns the created object, the location being moved, or null. Null comes back when the
        /// product type is not handled or when one of the exceptions below is caught.
        /// physicalDeviceId is used only for function channels.
        /// </summary>
        public async Task<IServiceObject> Create(
            object product,
            IDictionary<string, string> properties,
            ISmartIndex predecessorIndex,
            ISmartIndex successorIndex,
            ILocationModel locationModel,
            IIdObject physicalDeviceId = null)
        {
            try
            {
                // Dropping an existing location is a move, so it is returned at once, with no wait
                // cursor and no service call.
                if (product is ILocationModel locationToMove)
                {
                    return locationToMove;
                }

                // With no cursor factory the using holds null, which C# allows. Otherwise the wait
                // cursor object is disposed when the block exits, including when an exception is
                // thrown.
                using (mouseCursorFactory?.Create(Cursors.Wait))
                {
                    if (product is IPackageDeviceModel deviceDrop)
                    {
                        return deviceCreateAndAssociateOperation.Execute(deviceDrop, locationModel, predecessorIndex, successorIndex);
                    }

                    if (product is IDiscoveredDeviceModel discoveredDevice)
                    {
                        // Item1 carries the outcome of the operation and Item2 the created object.
                        // Item2 is returned after any dialog, whatever the outcome.
                        var createAndPairResult = await deviceCreateAndPairOperation.Execute(discoveredDevice, locationModel, predecessorIndex, successorIndex);

                        var operationResult = createAndPairResult.Item1;

                        // Order matters here. An error that carries a GDS error shows that error's
                        // text and hint. Only an error without a GDS error reaches the second
                        // branch, where a cancellation by the user suppresses the
                        // network-connection hint. Example: Error true, GdsError null and
                        // IsUserCancelled false shows the hint; the same with IsUserCancelled true
                        // shows no dialog.
                        if (FailedDueToGdsError(operationResult))
                        {
                            var messageDialog = messageDialogCreator();
                            messageDialog.Title = Resources.CannotPairDevice;
                            // The text and the hint are shown on separate lines.
                            messageDialog.Content = operationResult.GdsError?.Text + Environment.NewLine + operationResult.GdsError?.Hint;
                            messageDialog.AddCommand(messageDialog.Close, Resources.Close, true, string.Empty);

                            await messageDialog.ShowDialogAsync();
                        }
                        else if (!CancelledByUser(operationResult) && FailedWithoutGdsCommunication(operationResult))
                        {
                            var messageDialog = messageDialogCreator();
                            messageDialog.Title = Resources.CannotPairDevice;
                            messageDialog.Content = Resources.HintCheckThePhysicalNetworkConnection;
                            messageDialog.AddCommand(messageDialog.Close, Resources.Close, true, string.Empty);

                            await messageDialog.ShowDialogAsync();
                        }

                        return createAndPairResult.Item2;
                    }

                    // All three component kinds share one creation path. Each passes its own
                    // SystemType, which selects the physical devices the component can be attached
                    // to.
                    var packageAlarmComponentModel = product as IPackageAlarmComponentModel;
                    if (packageAlarmComponentModel != null)
                    {
                        return this.CreateComponentWithUiHandling(packageAlarmComponentModel, properties, packageAlarmComponentModel.SystemType, predecessorIndex, successorIndex, locationModel);
                    }

                    var packageComponentModel = product as IPackageComponentModel;
                    if (packageComponentModel != null)
                    {
                        return this.CreateComponentWithUiHandling(packageComponentModel, properties, packageComponentModel.SystemType, predecessorIndex, successorIndex, locationModel);
                    }

                    var packageSubComponentModel = product as IPackageSubComponentModel;
                    if (packageSubComponentModel != null)
                    {
                        return this.CreateComponentWithUiHandling(packageSubComponentModel, properties, packageSubComponentModel.SystemType, predecessorIndex, successorIndex, locationModel);
                    }

                    // A product that matches none of the types falls out of the using block and
                    // reaches the final return null.
                    var packageFunctionChannelModel = product as IPackageFunctionChannelModel;
                    if (!packageFunctionChannelModel.IsNulll())
                    {
                        return this.CreateFunctionWithUiHandling(packageFunctionChannelModel, physicalDeviceId, predecessorIndex, successorIndex, locationModel);
                    }
                }
            }
            catch (DeviceCapabilityValidationException exception)
            {
                this.viewController.ShowFirmwareNotSupportedDialog(exception.Device.Name, exception.Device.FirmwareVersion.ToThreeSegmentsVersionString());
            }
            catch (ApplicationOutdatedException exception)
            {
                this.viewController.ShowConfigurationNotSupportedDialog(exception.DeviceType, exception.FirmwareVersion, exception.MinimumObvobexVersion);
            }
            catch (FirmwareOutdatedException exception)
            {
                this.viewController.ShowFirmwareNotSupportedDialog(exception.DeviceType, exception.FirmwareVersion);
            }
            catch (FileNotFoundException exception)
            {
                // A missing file is only logged; the user sees no message.
                Log.Error($"Failed to create product {product}", exception);
            }
            catch (MissingDeviceCatalogItemException exception)
            {
                // Shows an arrow cursor while the missing-firmware dialog is open. By this point
                // the wait cursor's using block has already exited.
                using (this.mouseCursorFactory?.Create(Cursors.Arrow))
                {
                    this.viewController.ShowFirmwareMissingDialog(exception.FirmwareVersion.ToThreeSegmentsVersionString());
                }
            }
            catch (AuthenticationException)
            {
            }
            catch (RestrictionException exception)
            {
                this.SetTopMessage(exception.RestrictionResult.RestrictionErrorMessage, InfoMessageEventLevel.Error);
            }

            return null;
        }

        /// <summary>
        /// Calls Create for each entry in turn without awaiting the previous one, then awaits them
        /// all. The result array follows the dictionary's enumeration order and holds null for
        /// entries that produced nothing. Every entry shares the same indices, location and
        /// physical device id.
        /// </summary>
        public Task<IServiceObject[]> Create(IDictionary<object, IDictionary<string, string>> packageModelsToBeCreated, ISmartIndex predecessorIndex, ISmartIndex successorIndex, ILocationModel model, IIdObject physicalDeviceId)
        {
            return Task.WhenAll(packageModelsToBeCreated.Select(packageModelToBeCreated => this.Create(packageModelToBeCreated.Key, packageModelToBeCreated.Value, predecessorIndex, successorIndex, model, physicalDeviceId)));
        }

        private static bool FailedDueToGdsError(IDeviceOperationResult operationResult)
        {
            // An error that came with GDS details, which can be shown to the user as they are.
            return operationResult.Error && operationResult.GdsError != null;
        }

        /// <summary>
        /// Used only after FailedDueToGdsError was false, so it means an error with no GDS details
        /// attached.
        /// </summary>
        private static bool FailedWithoutGdsCommunication(IDeviceOperationResult operationResult)
        {
            return operationResult.Error;
        }

        private static bool CancelledByUser(IDeviceOperationResult operationResult)
        {
            return operationResult.IsUserCancelled;
        }

        /// <summary>
        /// Attaches a component to the one physical device of the given system type whose firmware
        /// matches the component's package. Example: with two devices of the type and one matching,
        /// the component is created on that one. With both matching, CouldNotAddToMultipleDevices
        /// is shown. With neither matching, WrongDevicePackageVersion is shown. With no device of
        /// the type, CouldNotAddComponent is shown, naming the package.
        /// </summary>
        private IServiceObject CreateComponentWithUiHandling(IPackageModelBase componentModel, IDictionary<string, string> properties, SystemTypeEnum systemType, ISmartIndex predecessor, ISmartIndex successor, ILocationModel locationModel)
        {
            // Materialized once, so the device provider is queried a single time for both the Any
            // check and the firmware filter.
            var physicalDevices = this.allDeviceProvider.GetPhysicalDevicesBy(dev => dev.SystemType == systemType).ToList();

            // The package is looked up by the component's PackageId. Its FirmwareVersion decides
            // which devices qualify.
            var componentsDevicePackage = this.availableDevicePackageCollection[componentModel.PackageId];

            if (physicalDevices.Any())
            {
                var devices = physicalDevices.Where(dev => dev.FirmwareVersion.Equals(componentsDevicePackage.FirmwareVersion)).ToList();
                if (devices.Count == 1)
                {
                    // Single throws if the chosen device has no sub-device of the system type, or
                    // more than one.
                    var subDeviceModel = this.allDeviceProvider.GetSubDevices<ISubDeviceModel>(devices[0]).Single(d => d.SystemType.Equals(systemType));

                    var packageAlarmComponentModel = componentModel as IPackageAlarmComponentModel;
                    // Alarm components must pass two restriction checks, first against the
                    // location and then against the sub-device. A null result counts as allowed.
                    // Only when both pass does the alarm service create the component.
                    if (!packageAlarmComponentModel.IsNulll())
                    {
                        var restrictionResult = this.alarmComponentService.CanCreate(componentModel.TypeUrn, locationModel);

                        if (restrictionResult == null || restrictionResult.RestrictionOk)
                        {
                            restrictionResult = this.alarmComponentService.CanCreate(componentModel.TypeUrn, subDeviceModel);

                            if (restrictionResult == null || restrictionResult.RestrictionOk)
                            {
                                return this.alarmComponentService.Create(packageAlarmComponentModel, subDeviceModel, locationModel, predecessor, successor, properties);
                            }
                        }

                        // After a failed check, its error message is published, and control then
                        // continues to the component handler below.
                        if (!restrictionResult.RestrictionOk)
                        {
                            this.SetTopMessage(restrictionResult.RestrictionErrorMessage, InfoMessageEventLevel.Error);
                        }
                    }

                    // componentHandler is optional. Without it, addResult is null and the ItemId
                    // check below returns null.
                    var addResult = this.componentHandler?.Add(locationModel, componentModel, subDeviceModel, predecessor, successor);

                    if (addResult != null && addResult.HasError)
                    {
                        // The messages are joined with "; " and prefixed with ErrorSource.
                        // Example: source "S" with messages "a" and "b" gives "Sa; b". Aggregate
                        // without a seed throws InvalidOperationException when Messages is empty.
                        this.SetTopMessage(addResult.ErrorSource + addResult.Messages.Aggregate((result, add) => result + "; " + add), InfoMessageEventLevel.Error);
                        return null;
                    }

                    if (addResult?.ItemId == null)
                    {
                        return null;
                    }

                    // The created item is read back by its id from a new repository, which is
                    // disposed after the read.
                    using (var repository = this.repositoryFactory.CreateRepository())
                    {
                        return repository.GetById<IServiceObject>(addResult.ItemId);
                    }
                }

                // Reached only when devices of the type exist but not exactly one matches. Several
                // matches are ambiguous; zero matches falls through to the wrong-version message.
                if (devices.Any())
                {
                    this.SetTopMessage(Resources.CouldNotAddToMultipleDevices, InfoMessageEventLevel.Error);
                    return null;
                }
            }
            else
            {
                this.SetTopMessage(string.Format(Resources.CouldNotAddComponent, this.GetLocalizedPackageDeviceModelName(componentsDevicePackage)), InfoMessageEventLevel.Error);
                return null;
            }

            this.SetTopMessage(Resources.WrongDevicePackageVersion, InfoMessageEventLevel.Error);
            return null;
        }

        /// <summary>
        /// Creates a function on the physical device with the given id. It first checks that the
        /// device exists and has exactly one standard-application sub-device. It then checks that
        /// the function license count is valid and below its absolute maximum, and, for exclusive
        /// channels, that a free channel of the type remains.
        /// </summary>
        private IServiceObject CreateFunctionWithUiHandling(IPackageFunctionChannelModel packageFunctionChannelModel, IIdObject physicalDeviceId, ISmartIndex predecessorIndex, ISmartIndex successorIndex, ILocationModel locationModel)
        {
            // The repository is used only for the free-channel lookup. With no repository factory,
            // the using holds null.
            using (var repository = this.repositoryFactory?.CreateRepository())
            {
                var device = this.allDeviceProvider.GetPhysicalDeviceBy(pdm => pdm.Id.Equals(physicalDeviceId));
                if (device == null)
                {
                    this.SetTopMessage(Resources.CouldNotAddFunction, InfoMessageEventLevel.Error);
                    return null;
                }

                // SingleOrDefault gives null when no sub-device runs the standard application, and
                // throws when more than one does.
                var subDevice = this.allDeviceProvider.GetSubDevices<ISubDeviceModel>(device).SingleOrDefault(sd => sd.ApplicationTypes.Contains(ApplicationType.StandardApplication));
                if (subDevice == null)
                {
                    this.SetTopMessage(Resources.WrongFunctionDevicePackageVersion, InfoMessageEventLevel.Error);
                    return null;
                }

                // The license service is selected by device and by the Functions context. Its
                // count status is read before and after creation.
                var deviceFeatureLicenseService = this.deviceFeatureLicenseServiceFactory[device, DeviceFeatureLicenseContextType.Functions];

                var prevCountStatus = deviceFeatureLicenseService.CountStatus;
                // Example: CurrentCount 10 with AbsoluteMax 10 is rejected, because 10 >= 10. An
                // Invalid status is rejected whatever the counts are.
                if (prevCountStatus == DeviceFeatureQuantityStatus.Invalid || deviceFeatureLicenseService.CurrentCount >= deviceFeatureLicenseService.AbsoluteMax)
                {
                    this.SetTopMessage(Resources.MaximumFunctionsPerDeviceReached, InfoMessageEventLevel.Error);
                    return null;
                }

                // Only exclusively assigned channels need a free-channel check. Every other
                // assignment type goes straight to creation.
                switch (packageFunctionChannelModel.AssignmentType)
                {
                    case DataAssignmentType.ExclusivelyThisDevice:
                        {
                            var freeChannels = this.functionService.GetChannels(physicalDeviceId, repository, packageFunctionChannelModel.TypeUrn);
                            if (!freeChannels.Any())
                            {
                                this.SetTopMessage(Resources.MaximumFunctionsOfThisTypeReached, InfoMessageEventLevel.Error);
                                return null;
                            }

                            break;
                        }
                }

                var createdFunction = this.functionService.Create(packageFunctionChannelModel, locationModel, physicalDeviceId, predecessorIndex, successorIndex, null);

                // The status is read again after creation. The helper compares it with the earlier
                // one to decide whether the licensing dialog for this device's functions is shown.
                var interimFeatureLicenseStatus = deviceFeatureLicenseService.CountStatus;
                if (DeviceFeatureQuantityStatusDialogHelper.IsShowDialogNeeded(prevCountStatus, interimFeatureLicenseStatus))
                {
                    this.dialogFactory.ShowDialog(device, DeviceFeatureLicenseContextType.Functions);
                }

                return createdFunction;
            }
        }

        /// <summary>
        /// Publishes the message on the info-message event. Nothing is published when there is no
        /// event aggregator or the event is null. The level defaults to Info, but every call in
        /// this class passes Error.
        /// </summary>
        private void SetTopMessage(string message, InfoMessageEventLevel errorAvailable = InfoMessageEventLevel.Info)
        {
            this.eventAggregator?.GetEvent<SetInfoMessageEvent>()?.Publish(new SetInfoMessageEventArgs(message, errorAvailable));
        }

        private string GetLocalizedPackageDeviceModelName(IPackageDeviceModel deviceModel)
        {
            // Prefers the localized name for the package's type and short firmware version. It
            // falls back to the package's own Name when the service, the entry or the name is
            // null.
            return this.localizationService?.GetPackageDeviceModel(deviceModel.Type, deviceModel.FirmwareVersionShort)?.Name ?? deviceModel.Name;
        }
    }
}
