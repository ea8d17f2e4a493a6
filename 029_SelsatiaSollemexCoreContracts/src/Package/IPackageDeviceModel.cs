using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a package device model.
    /// </summary>
    public interface IPackageDeviceModel : ITaggedObject, IPackageInformation
    {
        /// <summary>
        /// Gets the package file path containing the file container.
        /// </summary>
        /// <value>
        /// The file path.
        /// </value>
        string FilePath { get; }

        /// <summary>
        /// Gets the hardware version.
        /// </summary>
        /// <value>
        /// The hardware version.
        /// </value>
        string HardwareVersion { get; }

        /// <summary>
        /// Gets the manufacturer.
        /// </summary>
        /// <value>
        /// The manufacturer.
        /// </value>
        string Manufacturer { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is special device package.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is special device package; otherwise, <c>false</c>.
        /// </value>
        bool IsSpecialDevicePackage { get; }

        /// <summary>
        /// Gets the model name.
        /// </summary>
        /// <value>
        /// The model name.
        /// </value>
        string ModelName { get; }

        /// <summary>
        /// Gets the logical name format.
        /// </summary>
        /// <value>
        /// The logical name format.
        /// </value>
        string LogicalNameTemplate { get; }

        /// <summary>
        /// Gets the release notes.
        /// </summary>
        /// <value>
        /// The release notes.
        /// </value>
        string ReleaseNotes { get; }

        /// <summary>
        /// Gets a value indicating wether this device has to be reset after download/commissioning.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [reset required]; otherwise, <c>false</c>.
        /// </value>
        bool ResetRequired { get; }

        /// <summary>
        /// Gets the sub-devices.
        /// </summary>
        /// <value>
        /// The sub-devices.
        /// </value>
        IEnumerable<IPackageSubDeviceModel> SubDevices { get; }

        /// <summary>
        /// Gets the data point definiton collection.
        /// </summary>
        IEnumerable<IDataPointDefinition> DataPointDefinitionCollection { get; }

        /// <summary>
        /// Gets the channel definiton collection.
        /// </summary>
        IEnumerable<IChannelDefinition> ChannelDefinitionCollection { get; }

        /// <summary>
        /// Gets the dual tec mappings.
        /// </summary>
        /// <value>
        /// The dual tec mappings.
        /// </value>
        IEnumerable<IPackageModuleSpecificMapping> DualTecMappings { get; }

        /// <summary>
        /// Gets the order number.
        /// </summary>
        /// <value>
        /// The order number.
        /// </value>
        string OrderNumber { get; }

        /// <summary>
        /// Xmlrpc/rest https api port of an online device
        /// </summary>
        int XmlRpcPort { get; }

        /// <summary>
        /// The xmlrpc/rest https listener starting with a trailing slash behind the portstarting after 'http://hostname:xmlrpcport'.
        /// </summary>
        Uri XmlRpcUrl { get; }

        /// <summary>
        /// Gets the features a specific device supports.
        /// </summary>
        IDictionary<FeatureEnum, IPackageFeatureModel> Features { get; }

        /// <summary>
        /// Gets the gds device channel components state version.
        /// </summary>
        Version GdsDeviceChannelComponentsStateVersion { get; }

        /// <summary>
        /// Gets <see cref="IPackageErrorTypesModel"/>.
        /// </summary>
        IPackageErrorTypesModel Errors { get; }

        /// <summary>
        /// Gets cross device features and anounce restrictions of other devices (e.g. selsatia one failooer).
        /// </summary>
        DeviceFeatures.IPackageFeatureDefinitions CrossDeviceFeatures { get; }



        /// <summary>
        /// Gets the file container.
        /// </summary>
        /// <returns></returns>
        IFileContainer GetContainer();

        /// <summary>
        /// Gets the datapoint.
        /// </summary>
        /// <param name="urn">The urn.</param>
        /// <returns></returns>
        IDataPointDefinition GetDataPointDefinition(string urn);

        /// <summary>
        /// Gets the datapoint.
        /// </summary>
        /// <param name="urn">The urn.</param>
        /// <returns></returns>
        IValueDefinition GetValueDefinition(string urn);

        /// <summary>
        /// Gets the datapoint.
        /// </summary>
        /// <param name="urn">The urn.</param>
        /// <returns></returns>
        ISubtypeDefinition GetSubtypeDefinition(string urn);

        /// <summary>
        /// Gets the channel.
        /// </summary>
        /// <param name="urn">The urn.</param>
        /// <returns></returns>
        IChannelDefinition GetChannelDefinition(string urn);

        /// <summary>
        /// Gets and returns the package component model with a given type UUID.
        /// </summary>
        /// <param name="componentUrn">The component type urn.</param>
        /// <returns>
        /// The package component model or <c>null</c>.
        /// </returns>
        IPackageComponentModel GetComponentByTypeUrn(string componentUrn);

        /// <summary>
        /// Gets and returns the package sub component model with a given type UUID.
        /// </summary>
        /// <param name="componentUrn">The component type urn.</param>
        /// <param name="subComponentUrn">The sub component type urn.</param>
        /// <returns>
        /// The package sub component model or <c>null</c>.
        /// </returns>
        IPackageSubComponentModel GetSubComponentByTypeUrn(string componentUrn, string subComponentUrn);

        /// <summary>
        /// Gets the sub component by type urn.
        /// </summary>
        /// <param name="subComponentUrn">The sub component urn.</param>
        /// <returns></returns>
        IEnumerable<IPackageSubComponentModel> GetAllSubComponentByTypeUrn(string subComponentUrn);

        /// <summary>
        /// Returns the device interaction data.
        /// </summary>
        /// <param name="hintType"></param>
        /// <returns></returns>
        IPackageDeviceInteractionHint TryGetHint(DeviceHintEnum hintType);

        /// <summary>
        /// Returns the package components that can host the given sub component, as one sub
        /// component may fit more than one parent component. The result can hold several entries.
        /// </summary>
        IEnumerable<IPackageComponentModel> GetPossibleParentsForSubComponent(IPackageSubComponentModel packageSubComponentModel);
    }
}
