namespace Selsatia.Sollemex.Core.Contracts.Device.Capability
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    /// <summary>
    /// Describes a device capability configuration file parser type.
    /// </summary>
    public interface IDeviceCapabilityXmlFileParser
    {
        /// <summary>
        /// Gets the serialization key of the parser.
        /// </summary>
        string SerializationKey { get; }

        /// <summary>
        /// Gets the file name of the parser.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Whole-document entry point, next to Parse, which takes a single root element.
        /// </summary>
        void ParseDocument(XDocument document, IDeviceCapability deviceCapability);

        /// <summary>
        /// Parses the given element into a device capability.
        /// </summary>
        void Parse(XElement root, IDeviceCapability deviceCapability);

        /// <summary>
        /// Serializes given device capability into an xml element.
        /// </summary>
        IEnumerable<XElement> Serialize(XNamespace ns, IDeviceCapability deviceCapability);
    }
}
