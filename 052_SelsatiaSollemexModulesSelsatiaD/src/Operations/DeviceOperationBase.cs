/*
 * Builds project device models from a package description and pairs them with discovered hardware.
 * The public CreateDevice creates a physical device under the project's system settings. It then
 * creates one sub-device per package sub-device, stores each in the given repository with its
 * channels and any applicable extra create operations, and adds a commissioning-state record; with
 * a room it also links the device to that room and to users awaiting a password change.
 * PairDevices pushes project and device names to a discovered device over a pooled connection. On
 * success it copies the device's id, MAC and IP configuration into the model and runs the extra
 * pair operations. The only state shared between calls is the injected services; every model
 * change goes through the repository passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
  /// <summary>
  /// Base for device operations; subclasses reach the connection pool, support service, error
  /// localizer and parameter factory through the protected properties.
  /// </summary>
  public class DeviceOperationBase
  {
    #region Fields
    private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DeviceOperationBase));
    #endregion

    #region Constructor
    /// <summary>
    /// Stores each dependency as given; the enumerable collections are kept unevaluated and are
    /// enumerated anew on each use.
    /// </summary>
    protected internal DeviceOperationBase(
      IModelCreator modelCreator,
      IIndex<SystemTypeEnum, Func<IIdObject, ISubDeviceModel>> createSubDeviceModelBySystemType,
      IChannelService channelService,
      IEnumerable<IAdditionalCreateDeviceOperation> additionalDeviceCreateOperations,
      IEnumerable<IDeviceRestriction> restrictions,
      IPropertyValidator nameValidator,
      ILocalizationService localizationService,
      IRepositoryFactory repositoryFactory,
      IEnumerable<IAdditionalPairDeviceOperation> additionalPairDeviceOperations,
      IStatefulConnectionPool connectionPool,
      IDeviceErrorHelper gdsErrorLocalizer,
      IDeviceSupportService deviceSupportService,
      ISystemSettingsRetriever systemSettingsRetriever,
      IGenericParameterModelFactory genericParameterModelFactory,
      Func<IRepository, bool, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator,
      ISlotDefinitionsFactory slotDefinitionsFactory,
      ISlotParameterFactory slotParameterFactory)
    {
      this.repositoryFactory = repositoryFactory;
      createSubDeviceModelBySystemTypeCollection = createSubDeviceModelBySystemType;
      this.channelService = channelService;
      this.additionalDeviceCreateOperations = additionalDeviceCreateOperations;
      this.restrictions = restrictions;
      this.nameValidator = nameValidator;
      this.localizationService = localizationService;
      this.additionalPairDeviceOperations = additionalPairDeviceOperations;
      ConnectionPool = connectionPool;
      GdsErrorLocalizer = gdsErrorLocalizer;
      DeviceSupportService = deviceSupportService;
      this.systemSettingsRetriever = systemSettingsRetriever;
      GenericParameterModelFactory = genericParameterModelFactory;
      this.modelCreator = modelCreator;
      this.createRepositoryWithNewItemsDecorator = createRepositoryWithNewItemsDecorator;
      this.slotDefinitionsFactory = slotDefinitionsFactory;
      this.slotParameterFactory = slotParameterFactory;
    }
    #endregion

    #region Properties
    protected IStatefulConnectionPool ConnectionPool { get; }
    protected IDeviceSupportService DeviceSupportService { get; }
    protected IDeviceErrorHelper GdsErrorLocalizer { get; }
    protected IGenericParameterModelFactory GenericParameterModelFactory { get; }
    #endregion

    #region Fields
    private readonly IEnumerable<IAdditionalCreateDeviceOperation> additionalDeviceCreateOperations;
    private readonly IChannelService channelService;
    private readonly IIndex<SystemTypeEnum, Func<IIdObject, ISubDeviceModel>> createSubDeviceModelBySystemTypeCollection;
    private readonly IEnumerable<IDeviceRestriction> restrictions;
    private readonly IPropertyValidator nameValidator;
    private readonly IEnumerable<IAdditionalPairDeviceOperation> additionalPairDeviceOperations;
    private readonly ILocalizationService localizationService;
    private readonly IModelCreator modelCreator;
    private readonly ISystemSettingsRetriever systemSettingsRetriever;
    private readonly IRepositoryFactory repositoryFactory;
    /// <summary>
    /// Decorator factory; its bool argument is true when wrapping a repository supplied by the
    /// caller and false when wrapping a freshly created one, as CreateRepository passes it.
    /// </summary>
    private readonly Func<IRepository, bool, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator;
    private readonly ISlotDefinitionsFactory slotDefinitionsFactory;
    private readonly ISlotParameterFactory slotParameterFactory;
    #endregion

    #region Methods
    /// <summary>
    /// Creates the device and its sub-devices, then, only when a room is given, places the device
    /// in that room between predecessor and successor and links it to users who must reset their
    /// password. Without a room, neither association is made.
    /// </summary>
    public Tuple<IPhysicalDeviceModel, IEnumerable<ISubDeviceModel>> CreateDevice(
      IProjectModel projectModel,
      IRepository repositoryWithNewItems,
      IPackageDeviceModel devicePackage,
      ILocationModel room = null,
      ISmartIndex predecessor = null,
      ISmartIndex successor = null,
      string name = null)
    {
      Tuple<IPhysicalDeviceModel, IEnumerable<ISubDeviceModel>> device = CreateDevice(projectModel, repositoryWithNewItems, devicePackage, name);

      if (room != null)
      {
        repositoryWithNewItems.CreateAssociation(
          room,
          device.Item1,
          QualifiedNames.Associations.LocationToDevice,
          predecessor,
          successor);
        SetDeviceMustApplyNewPassword(repositoryWithNewItems, device.Item1, projectModel);
      }

      return device;
    }

    /// <summary>
    /// When TRepository is exactly IRepositoryWithNewItems, the given repository (or a new one from
    /// the factory) is wrapped in the decorator; for example
    /// CreateRepository&lt;IRepositoryWithNewItems&gt;() calls the decorator with a new repository
    /// and false. Any other type goes to the factory, and the `as` cast yields null if the result
    /// does not implement TRepository.
    /// </summary>
    protected TRepository CreateRepository<TRepository>(IRepository repository = null)
      where TRepository : class, IRepository
    {
      if (typeof(TRepository) == typeof(IRepositoryWithNewItems))
      {
        return createRepositoryWithNewItemsDecorator(repository ?? repositoryFactory.CreateRepository(), repository != null) as TRepository;
      }

      return repositoryFactory.CreateRepository(repository) as TRepository;
    }

    protected ISubDeviceModel CreateSubDeviceModel(
      IPackageSubDeviceModel logicalDevice,
      IPackageDeviceFeatures deviceFeatures,
      IPhysicalDeviceModel physicalDeviceModel)
    {
      // The factory is chosen by the physical device's system type, and the new id is built under
      // the physical device's URI, so the physical device must already exist with an id.
      ISubDeviceModel subDeviceModel = createSubDeviceModelBySystemTypeCollection[physicalDeviceModel.SystemType]
        .Invoke(IdObject.CreateNewId(physicalDeviceModel.Id.UriString, QualifiedName.SubDevices));

      // Entity and logical name both start as the package sub-device name; SystemType is then
      // overwritten with the sub-device's own system type.
      subDeviceModel.EntityName = subDeviceModel.LogicalName = logicalDevice.Name;
      subDeviceModel.SystemType = logicalDevice.SystemType;

      // Slot definitions are optional; without device features or slot definitions the sub-device
      // gets none and no slot parameters.
      IPackageSlotsDefinitionsModel slotModelInformation = deviceFeatures?.SlotDefinitions;
      if (slotModelInformation != null)
      {
        ISlotDefinitionsModel slotDefinitions = slotDefinitionsFactory.CreateSlotDefinitionsModel(slotModelInformation);

        if (slotDefinitions != null)
        {
          subDeviceModel.SlotDefinitions = slotDefinitions;

          // Runs after SlotDefinitions is assigned because it receives the sub-device model, not
          // the definitions.
          slotParameterFactory.CreateSlotParameterFromSlotDefinitions(subDeviceModel);

          // non-merged slots will always be enabled
          slotDefinitions.Slots.ToArray().ForEach(slot => slot.Enabled = true);
          // merged slots will be disabled
          slotDefinitions.MergedSlots.ToArray().ForEach(mergedSlot => mergedSlot.Enabled = false);
        }
        else
        {
          // A failed slot-definition build is only logged; sub-device creation continues without
          // slots.
          Log.Debug("Failed to create slot definitions for " + $"'{physicalDeviceModel.EntityName}/{subDeviceModel.EntityName}'.");
        }
      }

      // Requires logicalDevice.Applications and logicalDevice.Versions to be non-null, since both
      // helpers dereference them.
      UpdateApplicationConstraints(subDeviceModel, logicalDevice.Applications);

      UpdateSupportedVersions(subDeviceModel, logicalDevice.Versions);

      // The localized package sub-device is preferred only when it has at least one parameter;
      // otherwise the package's own parameters are used.
      var logicalDeviceModel = localizationService.GetPackageSubDeviceModel(physicalDeviceModel.PackageId, logicalDevice.SystemType);

      var packageSubDeviceModel = logicalDeviceModel != null && logicalDeviceModel.Parameter.Any()
        ? logicalDeviceModel.Parameter
        : logicalDevice.Parameter;

      foreach (IPackageParameterModelBase parameter in packageSubDeviceModel)
      {
        // The model passed as owner is the localized one whenever it exists, even when its
        // parameter list was empty and the parameters came from the package sub-device.
        subDeviceModel.Parameters.Add(GenericParameterModelFactory.CreateParameterModel(logicalDeviceModel ?? logicalDevice, parameter, 1, 1, 0));
      }

      return subDeviceModel;
    }

    /// <summary>
    /// Pairs only when the project uses the device's system type; otherwise it returns an error
    /// result without contacting the device.
    /// </summary>
    protected async Task<IDeviceOperationResult> PairDevices(
      IRepository repositoryWithNewItems,
      IPhysicalDeviceModel deviceModel,
      ISubDeviceModel subDeviceModel,
      IDiscoveredDeviceModel discoveredDeviceModel,
      IProjectModel project)
    {
      if (systemSettingsRetriever.IsUsingSystem(project, deviceModel.SystemType, repositoryWithNewItems))
      {
        var deviceConnection = ConnectionPool.GetConnection(discoveredDeviceModel.Uid);
        // With a null project the "Project" value sent is null.
        var projectLogicalName = project?.LogicalName;

        // Sends three key/value settings in one command: project logical name, device logical name
        // and device entity name.
        IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration> commandResult = await deviceConnection.SetDeviceConfig(
          new KeyValuePair<string, string>("Project", projectLogicalName),
          new KeyValuePair<string, string>("DeviceName", deviceModel.LogicalName),
          new KeyValuePair<string, string>("AppDeviceName", deviceModel.EntityName))
          .ConfigureAwait(false);

        // A null command result counts as failure. On success the model takes the discovered
        // device's id, MAC and IP configuration before the extra pair operations run.
        if (commandResult?.Success ?? false)
        {
          // success, recreate a paired project device with new options

          await CreatePairedProjectDeviceFromUnpairedDevice(repositoryWithNewItems, deviceModel, discoveredDeviceModel)
            .ConfigureAwait(false);

          // Extra pair operations run in sequence; the first one reporting an error is returned at
          // once, later ones are skipped, and changes already made to the repository and model
          // stay.
          foreach (var additionalPairDeviceOperation in additionalPairDeviceOperations)
          {
            var result = await additionalPairDeviceOperation.Execute(repositoryWithNewItems, discoveredDeviceModel.Uid, subDeviceModel)
              .ConfigureAwait(false);

            if (result.Error)
            {
              return result;
            }
          }

          // A result built without arguments stands for success.
          return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>();
        }

        // error localization
        if (commandResult?.TransportLayerFailure ?? false)
        {
          // Transport failures are returned as is, without asking the error localizer.
          return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>(commandResult, deviceModel);
        }

        // Errors reported by the device are localized against the device's package before being
        // returned.
        if (commandResult?.Result?.HasError == true)
        {
          var localizedError =
            await GdsErrorLocalizer.GetLocalizedError(commandResult.Result.Error, deviceModel.PackageId);
          return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>(
            commandResult,
            deviceModel,
            localizedError);
        }

        // Covers any other failure, including a null command result.
        return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>(commandResult, deviceModel);
      }

      // The message is formatted with the device's system type.
      return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>(
        string.Format(Resources.Resources.DevicePairNoProjectPartFoundError, deviceModel.SystemType));
    }

    /// <summary>
    /// Delegates entirely to the support service, which decides whether to throw.
    /// </summary>
    protected void ThrowExceptionIfNotSupported(IPackageDeviceModel model)
    {
      DeviceSupportService.ThrowExceptionIfNotSupported(model);
    }

    /// <summary>
    /// Restrictions are evaluated lazily in order and evaluation stops at the first one that fails;
    /// that result is thrown inside a RestrictionException. With no restrictions or all passing,
    /// nothing happens.
    /// </summary>
    protected void ThrowExceptionIfRestricted(IPackageDeviceModel device, ILocationModel locationModel)
    {
      IRestrictionResult restrictionResult = restrictions.Select(r => r.Validate(device, locationModel))
        .FirstOrDefault(r => !r.RestrictionOk);

      if (restrictionResult != null && !restrictionResult.RestrictionOk)
      {
        throw new RestrictionException(restrictionResult);
      }
    }

    /// <summary>
    /// Copies the application types and wraps the whole constraints model in a new
    /// DeviceConstraints; constraints must not be null.
    /// </summary>
    protected void UpdateApplicationConstraints(ISubDeviceModel subDeviceModel, IPackageApplicationsModel constraints)
    {
      subDeviceModel.ApplicationTypes = constraints.ApplicationTypes;
      subDeviceModel.DeviceConstraints = new DeviceConstraints(constraints);
    }

    /// <summary>
    /// Associates the device with each user of the project whose ResetPassword flag is set; a null
    /// repository yields no users and no associations.
    /// </summary>
    private void SetDeviceMustApplyNewPassword(
      IRepository repositoryWithNewItems,
      IPhysicalDeviceModel physicalDeviceModel,
      IProjectModel projectModel)
    {
      IEnumerable<IUserModel> users = repositoryWithNewItems?.GetChildren<IUserModel>(projectModel, QualifiedName.Users) ??
        Array.Empty<IUserModel>();

      foreach (IUserModel user in users)
      {
        if(user.ResetPassword && repositoryWithNewItems != null)
        {
          repositoryWithNewItems.CreateAssociation(physicalDeviceModel, user, QualifiedName.ApplyChangedPasswordAssociation);
        }
      }
    }

    /// <summary>
    /// The physical device is created first because sub-device ids derive from its id. Each
    /// sub-device is stored in the repository before its channels and extra operations run, since
    /// those work on the repository contents.
    /// </summary>
    private Tuple<IPhysicalDeviceModel, IEnumerable<ISubDeviceModel>> CreateDevice(
      IProjectModel projectModel,
      IRepository repositoryWithNewItems,
      IPackageDeviceModel devicePackage,
      string name)
    {
      IList<ISubDeviceModel> subDevices = new List<ISubDeviceModel>();

      IPhysicalDeviceModel physicalDeviceModel = CreatePhysicalDeviceModel(devicePackage, repositoryWithNewItems, projectModel, name);

      foreach (IPackageSubDeviceModel logicalDevice in devicePackage.SubDevices)
      {
        ISubDeviceModel subDeviceModel = CreateSubDeviceModel(
          logicalDevice,
          devicePackage.CrossDeviceFeatures?.DeviceFeatures,
          physicalDeviceModel);

        subDevices.Add(subDeviceModel);
        repositoryWithNewItems.Create(subDeviceModel);
        // Channels come from the package sub-device and are created for the stored sub-device
        // model.
        channelService.CreateDeviceChannels(repositoryWithNewItems, logicalDevice, subDeviceModel);

        foreach (var additionalDeviceCreateOperation in additionalDeviceCreateOperations)
        {
          // Each extra create operation runs only for sub-devices it accepts, checked per
          // sub-device.
          if (additionalDeviceCreateOperation.CanExecute(subDeviceModel, repositoryWithNewItems))
          {
            additionalDeviceCreateOperation.Execute(
              repositoryWithNewItems,
              physicalDeviceModel,
              subDeviceModel,
              projectModel);
          }
        }
      }

      // Adds one commissioning-state record under the project holding the device id and the
      // package's state version; skipped entirely when no model creator was injected.
      modelCreator?.Create<IDeviceCommissioningState>(
        repositoryWithNewItems,
        projectModel?.Id,
        QualifiedName.DeviceCommissioningStates,
        commissioningState => commissioningState.DeviceId = physicalDeviceModel?.Id?.Id,
        commissioningState =>
          commissioningState.JsonVersion = devicePackage.GdsDeviceChannelComponentsStateVersion);

      return new Tuple<IPhysicalDeviceModel, IEnumerable<ISubDeviceModel>>(physicalDeviceModel, subDevices);
    }

    /// <summary>
    /// Assigns the discovered Uid and MAC to the model, then queries the device's configuration; IP
    /// configuration is copied and the model saved with Update only when that query succeeds.
    /// </summary>
    private async Task CreatePairedProjectDeviceFromUnpairedDevice(
      IRepository repository,
      IPhysicalDeviceModel deviceModel,
      IDiscoveredDeviceModel discoveredDeviceModel)
    {
      var connection = ConnectionPool.GetConnection(discoveredDeviceModel.Uid);
      deviceModel.DeviceId = discoveredDeviceModel.Uid;
      deviceModel.MacAddress = discoveredDeviceModel.MacAddress;

      var commandResult = await connection
        .GetDeviceConfigurationIpcAsync(false, true)
        .ConfigureAwait(false);

      if (commandResult != null && commandResult.Success)
      {
        deviceModel.IpConfiguration = commandResult.Result.IpConfiguration;
        repository.Update(deviceModel);
      }
    }

    /// <summary>
    /// Builds fourteen version entries in the positional order the DeviceVersionInformations
    /// constructor takes; reordering the arguments would attach versions to the wrong slots. The
    /// lambdas defer each read to CreateVersionInformation, but versions itself must not be null.
    /// </summary>
    private void UpdateSupportedVersions(ISubDeviceModel subDeviceModel, IPackageVersionsModel versions)
    {
      var versionLogicEngine = CreateVersionInformation("logicengine", () => versions.LogicEngine);
      var versionLogicNodeApi = CreateVersionInformation("logicnodeapi", () => versions.LogicNodeApi);
      var versionGds = CreateVersionInformation("gds", () => versions.Gds);
      var versionGdsApi = CreateVersionInformation("gdsapi", () => versions.GdsApi);
      var versionConfigurationService = CreateVersionInformation("configurationservice", () => versions.ConfigurationService);
      var versionFirmwareUpdateXmlRpc =
        CreateVersionInformation("firmwareupdate.xmlrpc", () => versions.FirmwareUpdateXmlRpc);
      var versionDevicePluginDescription = CreateVersionInformation("deviceplugindescription", () => versions.DevicePluginDescription);
      var versionDeviceDefinition = CreateVersionInformation("obvobex.device", () => versions.ObvobexDeviceDefinition);
      var versionDefinitions = CreateVersionInformation("obvobex.definitions", () => versions.Definitions);
      var versionObvobexDeviceDefinition = CreateVersionInformation("obvobex.devicedefinition", () => versions.DeviceDefinition);
      var versionObvobexApplicationsDefinition = CreateVersionInformation("obvobex.applications", () => versions.Applications);
      var versionObvobexAlarmComponentsDefinition = CreateVersionInformation("obvobex.alarmComponents", () => versions.AlarmComponents);
      var versionObvobexFunctionsDefinition = CreateVersionInformation("obvobex.functions", () => versions.Functions);
      var versionObvobexComponentsDefinition = CreateVersionInformation("obvobex.components", () => versions.Components);

      subDeviceModel.DeviceVersionInformation = new DeviceVersionInformations(
        versionLogicEngine,
        versionLogicNodeApi,
        versionGds,
        versionGdsApi,
        versionConfigurationService,
        versionFirmwareUpdateXmlRpc,
        versionDevicePluginDescription,
        versionDeviceDefinition,
        versionDefinitions,
        versionObvobexDeviceDefinition,
        versionObvobexApplicationsDefinition,
        versionObvobexAlarmComponentsDefinition,
        versionObvobexFunctionsDefinition,
        versionObvobexComponentsDefinition);
    }

    /// <summary>
    /// Returns null for a missing entry and logs the name; the entry type is stored as its string
    /// form.
    /// </summary>
    private DeviceVersionInformation CreateVersionInformation(string name, Func<IPackageVersionEntryModel> information)
    {
      IPackageVersionEntryModel versionEntry = information.Invoke();

      if (versionEntry != null)
      {
        return new DeviceVersionInformation(name, versionEntry.Type.ToString(), versionEntry.Version);
      }

      Log.Debug($"Failed to get package version from '{name}'.");

      return null;
    }

    /// <summary>
    /// Entity name precedence: explicit name, then localized package name, then package name, then
    /// package type. For example, with no name and an empty localized name but package name "X",
    /// the entity name is "X". The logical name uses only the package name or type.
    /// </summary>
    private IPhysicalDeviceModel CreatePhysicalDeviceModel(
      IPackageDeviceModel devicePackage,
      IRepository repository,
      IProjectModel projectModel,
      string name)
    {
      IPackageDeviceModel logicalDeviceModel = localizationService.GetPackageDeviceModelWithDevicePackageDefaults(devicePackage.PackageId);

      string deviceName;
      // Existing devices are read once, before the new one is created, so the name validator can
      // make both names unique among them.
      var deviceModels = GetCurrentDeviceModels(repository).ToArray();

      if (!string.IsNullOrEmpty(name))
      {
        deviceName = name;
      }
      else if (!string.IsNullOrEmpty(logicalDeviceModel?.Name))
      {
        deviceName = logicalDeviceModel.Name;
      }
      else if (!string.IsNullOrEmpty(devicePackage.Name))
      {
        deviceName = devicePackage.Name;
      }
      else
      {
        deviceName = devicePackage.Type;
      }

      var logicalDeviceName = !string.IsNullOrEmpty(devicePackage.Name) ? devicePackage.Name : devicePackage.Type;

      // The device is created under the project's system settings for the package's system type,
      // linked by the system-settings-to-device association; with no settings found the parent id
      // passed is null.
      var systemSettings = systemSettingsRetriever
        ?.GetSystemSettingsByType<ISystemSettingsModel>(projectModel, devicePackage.SystemType, repository);

      // create new part model with device name, type and versions of package
      return modelCreator?.Create<IPhysicalDeviceModel>(
        repository,
        systemSettings?.Id,
        QualifiedNames.AssociationSystemsettingsToDevice,
        device =>
        {
          // Logical and entity names are deduplicated separately, each against the same kind of
          // name on existing devices.
          device.LogicalName = nameValidator.CreateLogicalName(
            new HashSet<string>(deviceModels.Select(dev => dev.LogicalName)), logicalDeviceName);
          device.EntityName = nameValidator.CreateValidValue(
            new HashSet<string>(deviceModels.Select(dev => dev.EntityName)), deviceName);
          // Each device gets a fresh smart index created without a reference value.
          device.SmartIndex = Universal.SmartIndex.CreateNewIndex((string)null);
          device.Type = devicePackage.Type;
          device.SystemType = devicePackage.SystemType;
          device.FirmwareVersion = devicePackage.FirmwareVersion;
          device.HardwareVersion = devicePackage.HardwareVersion;
        });
    }

    /// <summary>
    /// Returns every physical device among the repository's service objects, regardless of project
    /// or location.
    /// </summary>
    private IEnumerable<IPhysicalDeviceModel> GetCurrentDeviceModels(IRepository repository)
    {
      return repository.GetAllServiceObjects().OfType<IPhysicalDeviceModel>();
    }
    #endregion
  }
}
