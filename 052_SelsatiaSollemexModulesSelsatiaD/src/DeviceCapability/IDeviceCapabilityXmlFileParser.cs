namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCapability
{
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
    using Selsatia.Sollemex.Core.Contracts.Device.Capability;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using log4net;

    /// <summary>
    /// One parser per capability XML file; SerializationKey must be unique, because it names the
    /// element the parser owns under the capability node.
    /// </summary>
    public interface IDeviceCapabilityXmlFileParser
    {
        /// <summary>
        /// Gets the serialization key that is used to distinguish xml-elements of different readers.
        /// </summary>
        string SerializationKey { get; }

        /// <summary>
        /// Gets the name of the xml-file this parser is able to read.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Parses the <paramref name="document"/> to create the device configuration.
        /// </summary>
        /// <param name="document">The xml-document to read.</param>
        /// <param name="deviceCapability">The resulting device capability object.</param>
        void ParseDocument(XDocument document, IDeviceCapability deviceCapability);

        /// <summary>
        /// Parses the <paramref name="root"/> to create the device configuration.
        /// </summary>
        /// <param name="root">The xml-element to read in this parser. For Ets-devices, this is the root-node of the WithParameters.xml</param>
        /// <param name="deviceCapability">The resulting device capability object.</param>
        void Parse(XElement root, IDeviceCapability deviceCapability);

        /// <summary>
        /// Serializes the specified <paramref name="deviceCapability"/> using the specified <paramref name="ns"/> namespace.
        /// </summary>
        /// <param name="ns">The namespace to use.</param>
        /// <param name="deviceCapability">The device capability which should be serialized.</param>
        /// <returns>A collection of individual components of the configuration.</returns>
        IEnumerable<XElement> Serialize(XNamespace ns, IDeviceCapability deviceCapability);
    }
}
