using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package
{
    /// <summary>
    /// Handles the package model logic of SelsatiaDevice components for localizing the definitions.
    /// </summary>
    /// <seealso cref="Selsatia.Sollemex.Modules.SelsatiaDevice.Package.PackageServiceBase" />
    /// <seealso cref="Selsatia.Sollemex.Core.Contracts.Package.ILocalizationService" />
    public class LocalizationService : PackageServiceBase, ILocalizationService
    {
        private static readonly Regex VersionExpression = new Regex(@"\-(\d+.){3}\d+\-");
        /// <summary>
        /// Matches a literal "-{0}" only at the end of a logical name template. For "Temp-{0}" the
        /// match is "-{0}", and removing it leaves the base name "Temp".
        /// </summary>
        private static readonly Regex TemplateExpression = new Regex(@"-\{0\}$");

        private readonly IPackageDefinitionResolver packageDefinitionResolver;
        private readonly IPackageLocalizationResolver packageLocalizationResolver;
        private readonly IPackageVariableResolver packageVariableResolver;
        private Task initialize;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizationService"/> class.
        /// </summary>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="packageDefinitionResolver">The package definition resolver.</param>
        /// <param name="packageLocalizationResolver">The package localization resolver.</param>
        /// <param name="packageVariableResolver">The package variable resolver.</param>
        public LocalizationService(IRepositoryFactory repositoryFactory, IPackageDefinitionResolver packageDefinitionResolver, IPackageLocalizationResolver packageLocalizationResolver, IPackageVariableResolver packageVariableResolver) : base(repositoryFactory)
        {
            this.packageDefinitionResolver = packageDefinitionResolver;
            this.packageLocalizationResolver = packageLocalizationResolver;
            this.packageVariableResolver = packageVariableResolver;
        }

        /// <summary>
        /// Gets the package device model with default data, either by the expected version or the available version.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="packageId">The package id.</param>
        /// <returns>
        /// A <see cref="IPackageDeviceModel"/>
        /// </returns>
        public IPackageDeviceModel GetPackageDeviceModelWithDevicePackageDefaultsAndLatestTypedLocalizedPackage(string deviceType, string packageId)
        {
            // Check if a proper localized definition exists
            var deviceVersionShort = GetVersionFromPackageId(packageId);
            // The localized device is looked up by device type and short version rather than by
            // package id. This lets a localized package serve any package id that carries the same
            // version.
            var result = packageLocalizationResolver.GetDevice(deviceType, deviceVersionShort);
            if (result is null)
            {
                // Return the definition model
                result = packageDefinitionResolver.GetDevice(packageId);
            }
            return result;
        }

        /// <summary>
        /// Gets the package device model with the defaults as defined in the device package.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <returns>
        /// A <see cref="IPackageDeviceModel" />
        /// </returns>
        public IPackageDeviceModel GetPackageDeviceModelWithDevicePackageDefaults(string packageId)
        {
            // Prefers the localized device for this package id and falls back to the definition.
            return GetDevice(packageId);
        }

        /// <summary>
        /// Reads only the localized package, with no fallback to the definition, so the result can
        /// be null.
        /// </summary>
        public IPackageDeviceModel GetPackageDeviceModel(string deviceType, string deviceVersionShort)
        {
            return packageLocalizationResolver.GetDevice(deviceType, deviceVersionShort);
        }

        /// <summary>
        /// Gets the package sub-device model.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <param name="systemType">Type of the system.</param>
        /// <returns>
        /// A <see cref="IPackageSubDeviceModel"/>
        /// </returns>
        public IPackageSubDeviceModel GetPackageSubDeviceModel(string packageId, SystemTypeEnum systemType)
        {
            // Reads only the localized resolver.
            return packageLocalizationResolver.GetSubDevice(packageId, systemType);
        }

        /// <summary>
        /// Gets the package channel model of the passed channel model.
        /// </summary>
        /// <param name="channelModel">The channel model.</param>
        /// <param name="receiveOrigin">if set to <c>true</c> [receive origin].</param>
        /// <returns>
        /// A <see cref="IPackageChannelModel"/>
        /// </returns>
        public IPackageChannelModel GetPackageChannelModel(IChannelModel channelModel, bool receiveOrigin = false)
        {
            if (receiveOrigin is false)
            {
                // The same parent-based lookup runs against each resolver in turn, localized
                // first.
                return GetLocalizedOrDefinitionModel(resolver => GetPackageChannelModel(channelModel, resolver));
            }
            // With receiveOrigin set, the localized package is skipped and the original definition
            // is returned.
            return GetPackageChannelModel(channelModel, packageDefinitionResolver);
        }

        /// <summary>
        /// Gets the package function model of the passed function channel.
        /// </summary>
        /// <param name="functionModel">The function model.</param>
        /// <returns>
        /// A <see cref="IPackageFunctionModel"/> or <c>null</c>
        /// </returns>
        public IPackageFunctionModel GetPackageFunctionModel(IFunctionModel functionModel)
        {
            var device = FindAssociatedDevice(functionModel);
            if (device is null)
            {
                return null;
            }

            // When the configured device has no package id, it is taken from the localized device
            // found by type and short firmware version.
            var packageId = device.PackageId ?? GetPackageDeviceModel(device.Type, device.FirmwareVersion.ToShortString())?.PackageId;

            return GetFunction(packageId, functionModel.Urn);
        }

        /// <summary>
        ///  Gets a property value of a function channel in context to it's function type.
        /// </summary>
        /// <typeparam name="TReturnValue">The type of the return value.</typeparam>
        /// <param name="model">The function channel model.</param>
        /// <param name="getPropertyValue">The get property value function.</param>
        /// <param name="localizedPackageFunctionModel">The localized package function model.</param>
        /// <returns>
        /// The property value of the given function channel
        /// </returns>
        public TReturnValue GetPackageFunctionChannelProperty<TReturnValue>(IPackageFunctionChannelModel model, Func<IPackageFunctionChannelModel, TReturnValue> getPropertyValue, IPackageFunctionModel localizedPackageFunctionModel = null)
        {
            // Check if localized package function channel exists
            var localizedPackageFunctionChannel = localizedPackageFunctionModel?.Channels.OfType<IPackageFunctionChannelModel>().FirstOrDefault(channel => channel.Id.Equals(model.Id));

            // If no function channel exists fetch the function channel from the package to get the default value
            if (localizedPackageFunctionChannel is null)
            {
                // When the localized function has no channel with this id, the channel is looked
                // up by package id, function type URN and channel id. That lookup again prefers
                // the localized package and then the definition.
                localizedPackageFunctionChannel = GetFunctionChannel(model.PackageId, model.ParentFunctionModel.TypeUrn, model.Id) as IPackageFunctionChannelModel;
            }

            // When neither source has the channel, the default of TReturnValue is returned and the
            // selector is not called.
            return localizedPackageFunctionChannel is null ? default : getPropertyValue.Invoke(localizedPackageFunctionChannel);
        }

        /// <summary>
        /// Gets the package data point definition.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <param name="dataPointUrn">The urn as defined in datapoint.json.</param>
        /// <returns>
        /// The <see cref="IDataPointDefinition" />
        /// </returns>
        public IDataPointDefinition GetDataPointDefinition(string packageId, string dataPointUrn)
        {
            // A missing package device gives null.
            return GetDevice(packageId)?.GetDataPointDefinition(dataPointUrn);
        }

        /// <summary>
        /// Gets the package value definition.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <param name="valueTypeUrn">The URN of the value definition.</param>
        /// <returns>
        /// The <see cref="IValueDefinition"/> or <c>null</c>.
        /// </returns>
        public IValueDefinition GetValueDefinition(string packageId, string valueTypeUrn)
        {
            return GetDevice(packageId)?.GetValueDefinition(valueTypeUrn);
        }

        /// <summary>
        /// Gets the package subtype definition.
        /// </summary>
        /// <param name="packageId">The package id.</param>
        /// <param name="subtypeUrn">The URN of the subtype as defined in 'valuetypes.json' of the device package.</param>
        /// <returns>
        /// The subtype definition of the given ID or null.
        /// </returns>
        public ISubtypeDefinition GetSubtypeDefinition(string packageId, string subtypeUrn)
        {
            return GetDevice(packageId)?.GetSubtypeDefinition(subtypeUrn);
        }

        /// <summary>
        /// Gets the package channel definition.
        /// </summary>
        /// <param name="deviceAssociatedObject">The device associated object.</param>
        /// <param name="channelTypeUrn">The channel type urn.</param>
        /// <param name="isAssociated">if set to <c>true</c> the specified device associated object is associated otherwise it is the parent object.</param>
        /// <returns>
        /// A <see cref="IChannelDefinition" /> or <c>null</c>
        /// </returns>
        public IChannelDefinition GetChannelDefinition(IServiceObject deviceAssociatedObject, string channelTypeUrn, bool isAssociated = true)
        {
            var parentDevice = isAssociated ? FindAssociatedDevice(deviceAssociatedObject) : FindParentDevice(deviceAssociatedObject);
            return GetDevice(parentDevice?.PackageId)?.GetChannelDefinition(channelTypeUrn);
        }

        /// <summary>
        /// Gets the package host parameter model.
        /// </summary>
        /// <param name="model">The parameter host model.</param>
        /// <returns>
        /// A <see cref="IPackageParameterHostBaseModel"/>
        /// </returns>
        /// <exception cref="NotImplementedException">The model type {model.GetType().Name} is not implemented</exception>
        public IPackageParameterHostBaseModel GetPackageHostParameterModel(IParameterHostBaseModel model)
        {
            switch (model)
            {
                // Order matters only if a model implements several of these interfaces, because
                // the first matching case wins.
                case IComponentModel componentModel:
                    return GetPackageComponentModel(componentModel);
                case ISubComponentModel subComponentModel:
                    return GetPackageSubComponentModel(subComponentModel);
                case IChannelModel channelModel:
                    return GetPackageComponentChannelModel(channelModel);
                case IChannelRefModel channelRefModel:
                    return GetPackageChannelRefModel(channelRefModel);
                case IFunctionModel functionModel:
                    return GetPackageFunctionModel(functionModel);
                default:
                    // Only the five listed model types are supported, and any other host model
                    // type throws.
                    throw new NotImplementedException("The type " + model.GetType().Name + " is not implemented.");
            }
        }

        /// <summary>
        /// Gets the origin component model.
        /// </summary>
        /// <param name="packageComponentModel">The package component model.</param>
        /// <returns>
        /// The component definition or <c>null</c>
        /// </returns>
        public IPackageComponentModel GetPackageComponentModel(IPackageComponentModel packageComponentModel)
        {
            return GetComponent(packageComponentModel.PackageId, packageComponentModel.TypeUrn);
        }

        /// <summary>
        /// Gets the package sub component model of the sub component from the repository.
        /// </summary>
        /// <param name="componentTypeUrn">The component type urn.</param>
        /// <param name="packageSubComponentModel">The package sub component model.</param>
        /// <returns>
        /// The sub component definition or <c>null</c>
        /// </returns>
        public IPackageSubComponentModel GetPackageSubComponentModel(string componentTypeUrn, IPackageSubComponentModel packageSubComponentModel)
        {
            return GetSubComponent(packageSubComponentModel.PackageId, componentTypeUrn, packageSubComponentModel.TypeUrn);
        }

        /// <summary>
        /// Gets the package channel model of the channel of a component or a sub component.
        /// </summary>
        /// <param name="packageChannelModel">The component channel model.</param>
        /// <param name="componentTypeUrn">The component channel type urn.</param>
        /// <param name="subComponentTypeUrn">The sub component channel type urn if <c>null</c> the channel is from a component.</param>
        /// <returns>
        /// The package channel model or <c>null</c>
        /// </returns>
        public IPackageChannelModel GetPackageComponentChannelModel(IPackageChannelModel packageChannelModel, string componentTypeUrn, string subComponentTypeUrn = null)
        {
            if (string.IsNullOrEmpty(subComponentTypeUrn) is false)
            {
                return GetPackageSubComponentChannelModel(packageChannelModel.PackageId, componentTypeUrn, subComponentTypeUrn, packageChannelModel.TypeUrn);
            }
            return GetPackageComponentChannelModel(packageChannelModel.PackageId, componentTypeUrn, packageChannelModel.TypeUrn);
        }

        /// <summary>
        /// Gets the package channel model of the channel of a component or a sub component.
        /// </summary>
        /// <param name="packageChanneReflModel">The component channel reference model.</param>
        /// <param name="componentTypeUrn">The component channel type urn</param>
        /// <param name="subComponentTypeUrn">The sub component channel type urn if <c>null</c> the channel is from a component.</param>
        /// <returns>
        /// The package channel reference model or <c>null</c>
        /// </returns>
        public IPackageChannelRefModel GetPackageChannelRefModel(IPackageChannelRefModel packageChanneReflModel, string componentTypeUrn, string subComponentTypeUrn = null)
        {
            if (string.IsNullOrEmpty(subComponentTypeUrn) is false)
            {
                return GetPackageSubComponentChannelRefModel(packageChanneReflModel.PackageId, componentTypeUrn, subComponentTypeUrn, packageChanneReflModel.TypeUrn);
            }
            return GetPackageComponentChannelRefModel(packageChanneReflModel.PackageId, componentTypeUrn, packageChanneReflModel.TypeUrn);
        }

        /// <summary>
        /// Gets the package channel model of the channel reference of a component or a sub component.
        /// </summary>
        /// <param name="channelRefModel">The component channel reference model.</param>
        /// <returns>
        /// The package channel reference model or <c>null</c>
        /// </returns>
        public IPackageChannelRefModel GetPackageChannelRefModel(IChannelRefModel channelRefModel)
        {
            // A missing parent device gives an empty package id, which the resolvers receive as
            // is.
            var packageId = FindParentDevice(channelRefModel)?.PackageId ?? string.Empty;
            // The sub-component parent is checked first, and only then the component. The
            // component type URN passed on may be null when no component parent is found.
            var subComponent = GetComponentParent<ISubComponentModel>(channelRefModel);
            if (subComponent is not null)
            {
                var componentTypeUrn = GetComponentParent<IComponentModel>(subComponent)?.TypeUrn;
                return GetPackageSubComponentChannelRefModel(packageId, componentTypeUrn, subComponent.TypeUrn, channelRefModel.ReferenceUrn);
            }

            var component = GetComponentParent<IComponentModel>(channelRefModel);
            if (component is not null)
            {
                return GetPackageComponentChannelRefModel(packageId, component.TypeUrn, channelRefModel.ReferenceUrn);
            }
            return null;
        }

        /// <summary>
        /// Gets the package alarm component model.
        /// </summary>
        /// <param name="packageAlarmComponent">The alarm component model.</param>
        /// <returns>
        /// A <see cref="IPackageAlarmComponentModel"/>
        /// </returns>
        public IPackageAlarmComponentModel GetPackageAlarmComponentModel(IPackageAlarmComponentModel packageAlarmComponent)
        {
            return GetAlarmComponent(packageAlarmComponent.PackageId, packageAlarmComponent.TypeUrn);
        }

        /// <summary>
        /// Gets the package channel data point definition.
        /// </summary>
        /// <param name="channelModel">The channel model.</param>
        /// <param name="dataPointModel">The data point model.</param>
        public Task<IChannelDataPointDefinition> GetPackageChannelDataPointDefinitionAsync(IChannelModel channelModel, IDataPointInfo dataPointModel)
        {
            return GetModelAsync(() => GetPackageChannelDataPointDefinition(channelModel, dataPointModel));
        }

        /// <summary>
        /// Gets the package channel data point.
        /// </summary>
        /// <param name="channelModel">The channel model.</param>
        /// <param name="dataPointModel">The data point model.</param>
        public Task<IPackageDataPointModel> GetPackageChannelDataPointAsync(IChannelModel channelModel, IDataPointInfo dataPointModel)
        {
            return GetModelAsync(() => GetPackageChannelDataPoint(channelModel, dataPointModel));
        }

        /// <summary>
        /// Gets the package function model.
        /// </summary>
        /// <param name="functionModel">The function model.</param>
        public Task<IPackageFunctionModel> GetPackageFunctionModelAsync(IFunctionModel functionModel)
        {
            return GetModelAsync(() => GetPackageFunctionModel(functionModel));
        }

        /// <summary>
        /// Gets the package channel model.
        /// </summary>
        /// <param name="channelModel">The channel model.</param>
        /// <param name="receiveOrigin">if set to <c>true</c> [receive origin].</param>
        public Task<IPackageChannelModel> GetPackageChannelModelAsync(IChannelModel channelModel, bool receiveOrigin = false)
        {
            return GetModelAsync(() => GetPackageChannelModel(channelModel, receiveOrigin));
        }

        /// <summary>
        /// Gets the package channel reference model.
        /// </summary>
        /// <param name="channelRefModel">The channel reference model.</param>
        public Task<IPackageChannelRefModel> GetPackageChannelRefModelAsync(IChannelRefModel channelRefModel)
        {
            return GetModelAsync(() => GetPackageChannelRefModel(channelRefModel));
        }

        /// <summary>
        /// Gets the package device model.
        /// </summary>
        /// <param name="devicePackageId">The device model.</param>
        public Task<IPackageDeviceModel> GetPackageDeviceModelAsync(string devicePackageId)
        {
            return GetModelAsync(() => GetPackageDeviceModelWithDevicePackageDefaults(devicePackageId));
        }

        /// <summary>
        /// Gets a property value of a function channel from a localized package in context to it's function type.
        /// </summary>
        /// <typeparam name="TReturnValue">The type of the return value.</typeparam>
        /// <param name="model">The function channel model.</param>
        /// <param name="getPropertyValue">The get property value function.</param>
        /// <returns>The property value of the given function channel</returns>
        public Task<TReturnValue> GetPackageFunctionChannelPropertyAsync<TReturnValue>(IPackageFunctionChannelModel model, Func<IPackageFunctionChannelModel, TReturnValue> getPropertyValue)
        {
            return GetModelAsync(() => GetPackageFunctionChannelProperty(model, getPropertyValue));
        }

        /// <summary>
        /// Gets the package data point definition.
        /// </summary>
        /// <param name="dataPointUrn">The urn as defined in datapoint.json.</param>
        public Task<IDataPointDefinition> GetDataPointDefinitionAsync(IServiceObject hostOrServiceObject, string dataPointUrn)
        {
            return GetModelAsync(() =>
            {
                return GetPackageFromSerializedModel(hostOrServiceObject, packageId =>
                {
                    return GetDataPointDefinition(packageId, dataPointUrn);
                });
            });
        }

        /// <summary>
        /// Gets the package value definition.
        /// </summary>
        /// <param name="valueTypeUrn">The urn as defined in valuetypes.json.</param>
        public Task<IValueDefinition> GetValueDefinitionAsync(IServiceObject hostOrServiceObject, string valueTypeUrn)
        {
            return GetModelAsync(() =>
            {
                return GetPackageFromSerializedModel(hostOrServiceObject, packageId =>
                {
                    return GetValueDefinition(packageId, valueTypeUrn);
                });
            });
        }

        /// <summary>
        /// Gets the package subtype definition.
        /// </summary>
        /// <param name="subtypeUrn">The urn as defined in valuetypes.json.</param>
        public Task<ISubtypeDefinition> GetSubtypeDefinitionAsync(IServiceObject hostOrServiceObject, string subtypeUrn)
        {
            return GetModelAsync(() =>
            {
                return GetPackageFromSerializedModel(hostOrServiceObject, packageId =>
                {
                    return GetSubtypeDefinition(packageId, subtypeUrn);
                });
            });
        }

        /// <summary>
        /// Gets the package channel definition.
        /// </summary>
        /// <param name="deviceAssociatedObject">The device associated object.</param>
        /// <param name="channelTypeUrn">The channel type urn.</param>
        /// <param name="isAssociated">if set to <c>true</c> the specified device associated object is associated otherwise it is the parent object.</param>
        public Task<IChannelDefinition> GetChannelDefinitionAsync(IServiceObject deviceAssociatedObject, string channelTypeUrn, bool isAssociated = true)
        {
            return GetModelAsync(() =>
            {
                return GetChannelDefinition(deviceAssociatedObject, channelTypeUrn, isAssociated);
            });
        }

        /// <summary>
        /// Gets the package component model.
        /// </summary>
        /// <param name="componentModel">The component model.</param>
        public Task<IPackageComponentModel> GetPackageComponentModelAsync(IComponentModelBase componentModel)
        {
            return GetModelAsync(() => GetPackageComponentModel(componentModel));
        }

        /// <summary>
        /// Gets the package sub component model.
        /// </summary>
        /// <param name="subComponentModel">The sub component model.</param>
        public Task<IPackageSubComponentModel> GetPackageSubComponentModelAsync(ISubComponentModel subComponentModel)
        {
            return GetModelAsync(() => GetPackageSubComponentModel(subComponentModel));
        }

        /// <summary>
        /// Gets the package alarm component model asynchronously.
        /// </summary>
        /// <param name="alarmComponentModel">The alarm component model.</param>
        public Task<IPackageAlarmComponentModel> GetPackageAlarmComponentModelAsync(IAlarmComponentModel alarmComponentModel)
        {
            return GetModelAsync(() => GetPackageAlarmComponentModel(alarmComponentModel));
        }

        /// <summary>
        /// Gets the package alarm component property asynchronously.
        /// </summary>
        /// <typeparam name="TReturnValue">The type of the return value.</typeparam>
        /// <param name="alarmComponentModel">The alarm component model.</param>
        /// <param name="getPropertyValue">The get property value function.</param>
        public Task<TReturnValue> GetPackageAlarmComponentPropertyAsync<TReturnValue>(IPackageAlarmComponentModel alarmComponentModel, Func<IPackageAlarmComponentModel, TReturnValue> getPropertyValue)
        {
            // The alarm component is resolved first, and its property is read only when a model
            // was found.
            return GetModelAsync(() => GetPropertyValue(GetPackageAlarmComponentModel(alarmComponentModel), getPropertyValue));
        }

        /// <summary>
        /// Gets the package alarm component model.
        /// </summary>
        /// <param name="alarmComponent">The alarm component model.</param>
        public IPackageAlarmComponentModel GetPackageAlarmComponentModel(IAlarmComponentModel alarmComponent)
        {
            return GetPackageFromSerializedModel(alarmComponent, packageId =>
            {
                return GetAlarmComponent(packageId, alarmComponent.TypeUrn);
            });
        }

        /// <summary>
        /// Initializes the origin asynchronously.
        /// </summary>
        public Task InitializeOriginAsync()
        {
            // The first call starts loading both resolvers and keeps that task. Later calls return
            // the same task, so the sources are loaded only once. The stored task finishes only
            // when both resolvers have finished.
            return initialize ?? (initialize = Task.WhenAll(packageDefinitionResolver.InitializeOriginAsync(), packageLocalizationResolver.InitializeOriginAsync()));
        }

        private IPackageSubComponentModel GetPackageSubComponentModel(ISubComponentModel subComponentModel)
        {
            // A sub-component with no component parent is looked up with an empty component type
            // URN.
            string componentTypeUrn = GetComponentParent<IComponentModel>(subComponentModel)?.TypeUrn ?? string.Empty;
            return GetPackageFromSerializedModel(subComponentModel, packageId =>
            {
                return GetSubComponent(packageId, componentTypeUrn, subComponentModel.TypeUrn);
            });
        }

        private IPackageComponentModel GetPackageComponentModel(IComponentModelBase componentModel)
        {
            return GetPackageFromSerializedModel(componentModel, packageId =>
            {
                return GetComponent(packageId, componentModel.TypeUrn);
            });
        }

        private IPackageChannelModel GetPackageComponentChannelModel(IChannelModel channelModel)
        {
            IPackageChannelModel result = null;
            // A channel under a component is tried first. Only when that gives nothing is it
            // looked up as a sub-component channel.
            var component = GetComponentParent<IComponentModel>(channelModel);
            if (component is not null)
            {
                var componentTypeUrn = component.TypeUrn;
                result = GetPackageFromSerializedModel(channelModel, packageId =>
                {
                    return GetPackageComponentChannelModel(packageId, componentTypeUrn, channelModel.TypeUrn);
                });
            }
            if (result is null)
            {
                var subComponent = GetComponentParent<ISubComponentModel>(channelModel);
                if (subComponent is not null)
                {
                    // The sub-component lookup needs the type URN of the component above the
                    // sub-component and may receive null for it.
                    var componentTypeUrn = GetComponentParent<IComponentModel>(subComponent)?.TypeUrn;
                    var subComponentTypeUrn = subComponent.TypeUrn;
                    result = GetPackageFromSerializedModel(channelModel, packageId =>
                    {
                        return GetPackageSubComponentChannelModel(packageId, componentTypeUrn, subComponentTypeUrn, channelModel.TypeUrn);
                    });
                }
            }
            return result;
        }

        private IPackageDataPointModel GetPackageChannelDataPoint(IChannelModel channelModel, IDataPointInfo dataPointModel)
        {
            return GetPackageFromSerializedModel(dataPointModel, packageId =>
            {
                return GetDatapointFromSubDeviceChannel(packageId, channelModel, dataPointModel);
            });
        }

        private IChannelDataPointDefinition GetPackageChannelDataPointDefinition(IChannelModel channelModel, IDataPointInfo dataPointModel)
        {
            var channelDefinition = GetPackageFromSerializedModel(dataPointModel, packageId =>
            {
                return GetDevice(packageId)?.GetChannelDefinition(channelModel.TypeUrn);
            });
            // Only device data point models have an index. For any other model -1 is used, so no
            // index matches and the lookup falls back to the URN.
            var dataPointIndex = (dataPointModel as IDeviceDataPointModel)?.Index ?? -1;
            // A missing channel definition leaves the lookup null and goes on to the URN fallback.
            var datapointDefinition = channelDefinition?.DataPoints.FirstOrDefault(cdp => cdp.Index == dataPointIndex);
            // The index lookup is tried before the URN lookup, because URNs can repeat within a
            // channel while the index picks one entry.
            if (datapointDefinition is null)
            {
                datapointDefinition = TryGetDatapointDefinitionByUrn(channelDefinition, dataPointModel);
            }
            return datapointDefinition;
        }

        /// <summary>
        /// Returns the default of TProperty for a null model without calling the selector.
        /// </summary>
        private TProperty GetPropertyValue<TPackageModel, TProperty>(TPackageModel model, Func<TPackageModel, TProperty> getPropertyValue)
        {
            if (model is null)
            {
                return default;
            }
            return getPropertyValue.Invoke(model);
        }

        private TPackageModel GetPackageFromSerializedModel<TPackageModel, TServiceModel>(TServiceModel source, Func<string, TPackageModel> evaluate)
            where TServiceModel : class, IServiceObject
            where TPackageModel : class
        {
            // Objects that cannot be traced to a parent device with a package id return null
            // without running the lookup.
            string packageId = FindParentDevice(source)?.PackageId ?? string.Empty;
            if (string.IsNullOrEmpty(packageId))
            {
                return null;
            }
            return evaluate.Invoke(packageId);
        }

        private IPackageChannelModel GetPackageComponentChannelModel(string packageId, string componentTypeUrn, string channelTypeUrn)
        {
            // The explicit cast throws when a non-null component does not implement
            // IPackageChannelHostModel. A null component passes through and returns null.
            var component = (IPackageChannelHostModel)GetComponent(packageId, componentTypeUrn);
            if (component is null)
            {
                return null;
            }
            return component.Channels.FirstOrDefault(channel => channel.TypeUrn.Equals(channelTypeUrn));
        }

        private IPackageChannelRefModel GetPackageComponentChannelRefModel(string packageId, string componentTypeUrn, string channelTypeUrn)
        {
            // A missing component gives null through the conditional call. A component that is not
            // a channel reference host throws at the cast.
            return ((IPackageChannelRefHostModel)GetComponent(packageId, componentTypeUrn))?.GetChannelRefByReferenceUrn(channelTypeUrn);
        }

        private IPackageChannelModel GetPackageSubComponentChannelModel(string packageId, string componentTypeUrn, string subComponentTypeUrn, string channelTypeUrn)
        {
            // The same cast rule applies: a sub-component that is not a channel host throws, and a
            // missing one returns null.
            var subComponent = (IPackageChannelHostModel)GetSubComponent(packageId, componentTypeUrn, subComponentTypeUrn);
            if (subComponent is null)
            {
                return null;
            }
            return subComponent.Channels.FirstOrDefault(channel => channel.TypeUrn.Equals(channelTypeUrn));
        }

        private IPackageChannelRefModel GetPackageSubComponentChannelRefModel(string packageId, string componentTypeUrn, string subComponentTypeUrn, string channelTypeUrn)
        {
            // A sub-component that is not a channel reference host throws at the cast, and a
            // missing one returns null.
            var subComponent = (IPackageChannelRefHostModel)GetSubComponent(packageId, componentTypeUrn, subComponentTypeUrn);
            if (subComponent is null)
            {
                return null;
            }
            return subComponent.GetChannelRefByReferenceUrn(channelTypeUrn);
        }

        private async Task<TModel> GetModelAsync<TModel>(Func<TModel> evaluate)
        {
            // Every async getter waits for both package sources to load before it runs the lookup.
            // Calling the synchronous getters before that point can miss entries that are not
            // loaded yet.
            await InitializeOriginAsync();
            return evaluate.Invoke();
        }

        private TModel GetLocalizedOrDefinitionModel<TModel>(Func<IPackageResolverBase, TModel> evaluate)
            where TModel : class
        {
            // The localized resolver is always asked first. The definition resolver is asked only
            // when the localized one returns null, so a localized entry hides the definition
            // entry.
            var result = evaluate.Invoke(packageLocalizationResolver);
            if (result is null)
            {
                result = evaluate.Invoke(packageDefinitionResolver);
            }
            return result;
        }

        private IPackageDeviceModel GetDevice(string packageId)
        {
            return GetLocalizedOrDefinitionModel(resolver => resolver.GetDevice(packageId));
        }

        private IPackageChannelModel GetSubDeviceChannel(string packageId, string channelUrn)
        {
            return GetLocalizedOrDefinitionModel(resolver => resolver.GetSubDeviceChannel(packageId, channelUrn, -1));
        }

        private IPackageFunctionModel GetFunction(string packageId, string functionUrn)
        {
            return GetLocalizedOrDefinitionModel(resolver => resolver.GetFunction(packageId, functionUrn));
        }

        private IPackageChannelModel GetFunctionChannel(string packageId, string functionUrn, string channelId)
        {
            return GetLocalizedOrDefinitionModel(resolver => resolver.GetFunctionChannel(packageId, functionUrn, channelId, -1));
        }

        private IPackageComponentModel GetComponent(string packageId, string componentUrn)
        {
            return GetLocalizedOrDefinitionModel(resolver => resolver.GetComponent(packageId, componentUrn));
        }

        private IPackageSubComponentModel GetSubComponent(string packageId, string componentTypeUrn, string subComponentTypeUrn)
        {
            return GetLocalizedOrDefinitionModel(resolver => resolver.GetSubComponent(packageId, componentTypeUrn, subComponentTypeUrn));
        }

        private IPackageAlarmComponentModel GetAlarmComponent(string packageId, string alarmComponentUrn)
        {
            return GetLocalizedOrDefinitionModel(resolver => resolver.GetAlarmComponent(packageId, alarmComponentUrn));
        }

        private IChannelDataPointDefinition TryGetDatapointDefinitionByUrn(IChannelDefinition channel, IDataPointInfo datapoint)
        {
            // A URN match is accepted only when exactly one data point in the channel has that
            // URN. With zero or several matches the result is null, so an ambiguous URN is never
            // resolved to an arbitrary entry.
            if (channel is null || channel.DataPoints.Count(cdp => cdp.Urn.Equals(datapoint.Urn)) != 1)
            {
                return null;
            }
            return channel.DataPoints.Single(cdp => cdp.Urn.Equals(datapoint.Urn));
        }

        private IPackageDataPointModel GetDatapointFromSubDeviceChannel(string packageId, IChannelModel channelModel, IDataPointInfo dataPointModel)
        {
            // Get package channel from sub device
            var channel = GetSubDeviceChannel(packageId, channelModel.TypeUrn);

            // Get all eligible datapoints
            var datapoints = channel?.DataPoints.Where(dp => dp.TypeUrn == dataPointModel.Urn).ToArray() ?? Array.Empty<IPackageDataPointModel>();

            // Get the possible index by either the model or be retrieving the LogicalNameTemplate
            var index = (dataPointModel as IDeviceDataPointModel)?.Index ?? -1;
            // The index is checked for each candidate with the same type URN. A model index of 0
            // or more is used directly. Otherwise FindIndexOfDatapoint is called for each
            // candidate until one matches, and a result of -1 matches no candidate.
            return datapoints.FirstOrDefault(dp => dp.TypeUrn == dataPointModel?.Urn && dp.Index == (index >= 0 ? index : FindIndexOfDatapoint(packageId, channelModel, dataPointModel)));
        }

        /// <summary>
        /// Gets the package channel model of the passed channel model from a given package resolver.
        /// </summary>
        /// <param name="channelModel">The channel model.</param>
        /// <param name="packageResolver">The package resolver.</param>
        /// <returns>
        /// A <see cref="IPackageChannelModel"/> or <c>null</c>
        /// </returns>
        private IPackageChannelModel GetPackageChannelModel(IChannelModel channelModel, IPackageResolverBase packageResolver)
        {
            var packageId = FindParentDevice(channelModel)?.PackageId ?? string.Empty;
            IPackageChannelModel result = null;
            // The repository is used only to walk to the parent entities and is disposed before
            // the result is returned.
            using (var repository = CreateRepository())
            {
                var parent = GetParent<IEntityModel>(channelModel, repository);
                // The parent type decides which resolver method is called. A parent of any other
                // type leaves the result null.
                if (parent is ISubComponentModel subComponentModel)
                {
                    var parentComponent = GetParent<IComponentModel>(subComponentModel, repository);
                    // A sub-component channel needs the type URN of the component that owns the
                    // sub-component as well as its own.
                    result = packageResolver.GetSubComponentChannel(packageId, parentComponent.TypeUrn, subComponentModel.TypeUrn, channelModel.TypeUrn, channelModel.LogicalName, channelModel.ObjectId);
                }
                else if (parent is IComponentModel componentModel)
                {
                    result = packageResolver.GetComponentChannel(packageId, componentModel.TypeUrn, channelModel.TypeUrn, channelModel.LogicalName, channelModel.ObjectId);
                }
                else if (parent is IAlarmComponentModel alarmComponentModel)
                {
                    result = packageResolver.GetAlarmComponentChannel(packageId, alarmComponentModel.TypeUrn, channelModel.TypeUrn, channelModel.LogicalName, channelModel.ObjectId);
                }
                else if (parent is ISubDeviceModel)
                {
                    result = packageResolver.GetSubDeviceChannel(packageId, channelModel.TypeUrn, channelModel.LogicalName, channelModel.ObjectId);
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the index of the data point by matching its logical name against the templates in
        /// the original definition package, never the localized one. Returns -1 when no template
        /// fits.
        /// </summary>
        private int FindIndexOfDatapoint(string packageId, IChannelModel channelModel, IDataPointInfo dataPointModel)
        {
            int result = -1;

            // Get package channel from sub device
            var channel = packageDefinitionResolver.GetSubDeviceChannel(packageId, channelModel.TypeUrn, -1);

            // Get all eligible datapoints
            var datapoints = channel?.DataPoints.Where(dp => dp.TypeUrn == dataPointModel.Urn).ToArray() ?? Array.Empty<IPackageDataPointModel>();

            // The first matching candidate wins, in the order of the package channel, and the loop
            // stops there. If two templates fit the same logical name, the earlier one decides the
            // index.
            foreach (var datapoint in datapoints)
            {
                var dataIndexMatches = TemplateExpression.Matches(datapoint.LogicalNameTemplate);
                if (dataIndexMatches.Any())
                {
                    // Only the first "-{0}" match is removed. Because the pattern is anchored at
                    // the end, there is at most one. "Temp-{0}" is compared as "Temp", so a model
                    // logical name must equal the bare base name to match.
                    var logicalDpName = datapoint.LogicalNameTemplate.Replace(dataIndexMatches[0].Value, string.Empty);
                    // A template that is only "-{0}" reduces to an empty name and is never treated
                    // as a match.
                    if (string.IsNullOrEmpty(logicalDpName) is false && logicalDpName.Equals(dataPointModel.LogicalName))
                    {
                        result = datapoint.Index;
                    }
                }
                else
                {
                    if (datapoint.LogicalNameTemplate.Equals(dataPointModel.LogicalName))
                    {
                        result = datapoint.Index;
                    }
                    else
                    {
                        // A template without "-{0}" that is not equal to the name is passed to the
                        // variable resolver. It matches only when one of the returned keys equals
                        // the model's logical name.
                        var userKeys = packageVariableResolver.FindVariableTemplates(dataPointModel.LogicalName, datapoint.LogicalNameTemplate);
                        if (userKeys.Any(dataPointModel.LogicalName.Equals))
                        {
                            result = datapoint.Index;
                        }
                    }
                }

                if (result >= 0)
                {
                    break;
                }
            }

            return result;
        }

        private string GetVersionFromPackageId(string packageId)
        {
            var result = VersionExpression.Match(packageId).Value;
            // A failed match yields an empty string. Two characters would be only the enclosing
            // hyphens. In both cases the result is empty instead of a version.
            if (result.Length <= 2)
            {
                return string.Empty;
            }
            return result.Substring(1, result.Length - 2);
        }
    }
}
