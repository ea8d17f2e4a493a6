using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    public interface ILocalizationService
    {
        /// <summary>
        /// Gets the localized package device model with device package defaults or the latest typed localized package.
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="packageId"></param>
        /// <returns></returns>
        IPackageDeviceModel GetPackageDeviceModelWithDevicePackageDefaultsAndLatestTypedLocalizedPackage(string deviceType, string packageId);
        /// <summary>
        /// Merges the ReceivedPackageData per attribute into a new PackageDeviceModel as clone for the defaults. It returns the defaults PackageDeviceModel.
        /// </summary>
        /// <param name="packageId">The dictionary key has to be the urn of the PackageChannelModel.</param>
        /// <returns></returns>
        IPackageDeviceModel GetPackageDeviceModelWithDevicePackageDefaults(string packageId);

        /// <summary>
        /// Gets the package device model.
        /// If there are multiple packages that match the given criteria, return the latest version.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="deviceVersionShort">The device version short.</param>
        /// <returns>
        ///   The device model.
        /// </returns>
        IPackageDeviceModel GetPackageDeviceModel(string deviceType, string deviceVersionShort);

        /// <summary>
        /// Merges the ReceivedPackageData per attribute into a new PackageChannelModel as clone for the defaults.
        /// </summary>
        /// <param name="channelModel">The channel model.</param>
        /// <param name="receiveOrigin">if set to <c>true</c> [receive origin].</param>
        /// <returns> It returns the defaults PackageChannelModel.</returns>
        IPackageChannelModel GetPackageChannelModel(IChannelModel channelModel, bool receiveOrigin = false);

        /// <summary>
        /// Gets the localized package function model.
        /// </summary>
        /// <param name="functionModel">The function model.</param>
        /// <returns></returns>
        IPackageFunctionModel GetPackageFunctionModel(Channel.IFunctionModel functionModel);
        /// <summary>
        /// Gets the package model value.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="getPropertyValue">The get property value.</param>
        /// <param name="localizedPackageFunctionModel">An optional localized PackageFunctionModel (to avoid a second query of it inside the method).</param>
        /// <returns>The value of the defaults PackageFunctionModel (getPropertyValue(model)).</returns>
        TReturnValue GetPackageFunctionChannelProperty<TReturnValue>(IPackageFunctionChannelModel model, Func<IPackageFunctionChannelModel, TReturnValue> getPropertyValue, IPackageFunctionModel localizedPackageFunctionModel = null);

        /// <summary>
        /// Gets the channel data point onfo.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <param name="dataPointUrn">The data urn.</param>
        /// <returns></returns>
        IDataPointDefinition GetDataPointDefinition(string packageId, string dataPointUrn);

        /// <summary>
        /// Gets the value information.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <param name="valueTypeUrn">The value type urn.</param>
        /// <returns></returns>
        IValueDefinition GetValueDefinition(string packageId, string valueTypeUrn);

        /// <summary>
        /// Gets the subtype information.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <param name="subtypeUrn">The subtype urn.</param>
        /// <returns></returns>
        ISubtypeDefinition GetSubtypeDefinition(string packageId, string subtypeUrn);

        /// <summary>
        /// Gets the channel information.
        /// </summary>
        /// <param name="deviceAssociatedObject">The device associated object.</param>
        /// <param name="channelTypeUrn">The channel urn.</param>
        /// <param name="isAssociated">Set to true if the property uses child -> parent lookup from of composition, otherwise channel -> package lookup</param>
        IChannelDefinition GetChannelDefinition(IServiceObject deviceAssociatedObject, string channelTypeUrn, bool isAssociated = true);

        /// <summary>
        /// Gets the localized package parameter host model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        IPackageParameterHostBaseModel GetPackageHostParameterModel(Parameter.IParameterHostBaseModel model);

        /// <summary>
        /// Gets the localized package component model.
        /// </summary>
        /// <param name="packageComponentModel">The package component model.</param>
        /// <returns></returns>
        IPackageComponentModel GetPackageComponentModel(IPackageComponentModel packageComponentModel);

        /// <summary>
        /// Gets the package sub component model.
        /// </summary>
        /// <param name="componentTypeUrn">The component type urn.</param>
        /// <param name="parameterHostModel">The parameter host model.</param>
        /// <returns></returns>
        IPackageSubComponentModel GetPackageSubComponentModel(string componentTypeUrn, IPackageSubComponentModel parameterHostModel);

        /// <summary>
        /// Gets the package component channel model.
        /// </summary>
        /// <param name="packageChannelModel">The package channel model.</param>
        /// <param name="componentTypeUrn">The component type urn.</param>
        /// <param name="subComponentTypeUrn">The sub component type urn.</param>
        /// <returns></returns>
        IPackageChannelModel GetPackageComponentChannelModel(IPackageChannelModel packageChannelModel, string componentTypeUrn, string subComponentTypeUrn = null);

        /// <summary>
        /// Gets the package channel reference model.
        /// </summary>
        /// <param name="packageChanneReflModel">The package channel refl model.</param>
        /// <param name="componentTypeUrn">The component type urn.</param>
        /// <param name="subComponentTypeUrn">The sub component type urn.</param>
        /// <returns></returns>
        IPackageChannelRefModel GetPackageChannelRefModel(IPackageChannelRefModel packageChanneReflModel, string componentTypeUrn, string subComponentTypeUrn = null);

        /// <summary>
        /// Gets the package channel reference model.
        /// </summary>
        /// <param name="channelRefModel">The device component channel reference model.</param>
        /// <returns></returns>
        IPackageChannelRefModel GetPackageChannelRefModel(Components.IChannelRefModel channelRefModel);

        /// <summary>
        /// Gets the package alarm component model.
        /// </summary>
        /// <param name="packageAlarmComponent">The package alarm component.</param>
        /// <returns></returns>
        IPackageAlarmComponentModel GetPackageAlarmComponentModel(IPackageAlarmComponentModel packageAlarmComponent);

        /// <summary>
        /// Gets all sub-devices using the system type as filter.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <param name="logicalDeviceSystemType">Type of the system.</param>
        /// <returns></returns>
        IPackageSubDeviceModel GetPackageSubDeviceModel(string packageId, SystemTypeEnum logicalDeviceSystemType);
        #region Async

        /// <summary>
        /// Gets the package channel data point info asynchronous.
        /// </summary>
        /// <param name="channelModel">The channel model.</param>
        /// <param name="dataPointModel">The data point model.</param>
        /// <returns></returns>
        Task<IChannelDataPointDefinition> GetPackageChannelDataPointDefinitionAsync(IChannelModel channelModel, DataPoints.IDataPointInfo dataPointModel);

        /// <summary>
        /// Gets the package function model asynchronous.
        /// </summary>
        /// <param name="functionModel">The function model.</param>
        /// <returns></returns>
        Task<IPackageFunctionModel> GetPackageFunctionModelAsync(Channel.IFunctionModel functionModel);

        /// <summary>
        /// Merges the ReceivedPackageData per attribute into a new PackageChannelModel as clone for the defaults.
        /// </summary>
        /// <param name="channelModel">The channel model.</param>
        /// <param name="receiveOrigin">if set to <c>true</c> [receive origin].</param>
        /// <returns></returns>
        Task<IPackageChannelModel> GetPackageChannelModelAsync(IChannelModel channelModel, bool receiveOrigin = false);

        /// <summary>
        /// Gets the package channel reference model.
        /// </summary>
        /// <param name="channelRefModel">The device component channel reference model.</param>
        /// <returns></returns>
        Task<IPackageChannelRefModel> GetPackageChannelRefModelAsync(Components.IChannelRefModel channelRefModel);

        /// <summary>
        /// Gets the package device model asynchronous.
        /// </summary>
        /// <param name="devicePackageId">The device package identifier.</param>
        /// <returns></returns>
        Task<IPackageDeviceModel> GetPackageDeviceModelAsync(string devicePackageId);


        /// <summary>
        /// Gets the package function model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="getPropertyValue">The get property value.</param>
        /// <returns></returns>
        Task<TReturnValue> GetPackageFunctionChannelPropertyAsync<TReturnValue>(IPackageFunctionChannelModel model, Func<IPackageFunctionChannelModel, TReturnValue> getPropertyValue);

        /// <summary>
        /// Gets the channel data point onfo.
        /// </summary>
        /// <param name="hostObject">The host object.</param>
        /// <param name="dataPointUrn">The data urn.</param>
        /// <returns></returns>
        Task<IDataPointDefinition> GetDataPointDefinitionAsync(IServiceObject hostObject, string dataPointUrn);

        /// <summary>
        /// Gets the package channel data point asynchronous.
        /// </summary>
        /// <param name="channelModel">The channel model.</param>
        /// <param name="dataPointModel">The data model.</param>
        /// <returns></returns>
        Task<IPackageDataPointModel> GetPackageChannelDataPointAsync(IChannelModel channelModel, DataPoints.IDataPointInfo dataPointModel);

        /// <summary>
        /// Gets the value information.
        /// </summary>
        /// <param name="hostObject">The host object.</param>
        /// <param name="valueTypeUrn">The value type urn.</param>
        /// <returns></returns>
        Task<IValueDefinition> GetValueDefinitionAsync(IServiceObject hostObject, string valueTypeUrn);

        /// <summary>
        /// Gets the subtype information.
        /// </summary>
        /// <param name="hostObject">The host object.</param>
        /// <param name="subtypeUrn">The subtype urn.</param>
        /// <returns></returns>
        Task<ISubtypeDefinition> GetSubtypeDefinitionAsync(IServiceObject hostObject, string subtypeUrn);

        /// <summary>
        /// Gets the channel information.
        /// </summary>
        /// <param name="deviceAssociatedObject">The device associated object.</param>
        /// <param name="channelTypeUrn">The channel urn.</param>
        /// <param name="isAssociated">Set to true if the property uses child -> parent lookup from of composition, otherwise channel -> package lookup</param>
        Task<IChannelDefinition> GetChannelDefinitionAsync(IServiceObject deviceAssociatedObject, string channelTypeUrn, bool isAssociated = true);

        /// <summary>
        /// Gets the package model value.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="getPropertyValue">The get property value.</param>
        /// <returns></returns>
        Task<TReturnValue> GetPackageAlarmComponentPropertyAsync<TReturnValue>(IPackageAlarmComponentModel model, Func<IPackageAlarmComponentModel, TReturnValue> getPropertyValue);

        /// <summary>
        /// Gets the localized package component model.
        /// </summary>
        /// <param name="componentModel">The model.</param>
        /// <returns></returns>
        Task<IPackageComponentModel> GetPackageComponentModelAsync(Components.IComponentModelBase componentModel);

        /// <summary>
        /// Gets the localized package sub component model.
        /// </summary>
        /// <param name="subComponentModel">The sub component model.</param>
        /// <returns></returns>
        Task<IPackageSubComponentModel> GetPackageSubComponentModelAsync(Components.ISubComponentModel subComponentModel);

        /// <summary>
        /// Gets the localized package alarm component model.
        /// </summary>
        /// <param name="alarmComponentModel">The alarm component model.</param>
        /// <returns></returns>
        Task<IPackageAlarmComponentModel> GetPackageAlarmComponentModelAsync(Components.IAlarmComponentModel alarmComponentModel);
        #endregion

        /// <summary>
        /// Refreshes the cache.
        /// </summary>
        Task InitializeOriginAsync();
    }
}
