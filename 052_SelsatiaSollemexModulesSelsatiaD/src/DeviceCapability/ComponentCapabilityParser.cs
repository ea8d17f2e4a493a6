/*
 * Reads and writes the per-application constraint tables of a device capability. A standalone
 * applications.xml document is read without a namespace, while an element embedded in
 * configuration XML is read in XmlNamespace.Configuration. Both paths replace all
 * ComponentCapabilities with one entry per application element, keyed by its type attribute.
 * Serialize writes the same application/constraints/constraint shape back in the namespace the
 * caller chooses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Device.Capability;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCapability
{
    public class ComponentCapabilityParser : IDeviceCapabilityXmlFileParser
    {
        private const string ApplicationsXmlFileName = "applications.xml";
        private const string ApplicationsKey = "Applications";
        public string SerializationKey { get { return ApplicationsKey; } }
        public string FileName { get { return ApplicationsXmlFileName; } }
        public void ParseDocument(XDocument document, IDeviceCapability deviceCapability)
        {
            InternalParse(XNamespace.None, document.Root, deviceCapability);
        }
        public void Parse(XElement root, IDeviceCapability deviceCapability)
        {
            InternalParse(XmlNamespace.Configuration, root, deviceCapability);
        }
        public IEnumerable<XElement> Serialize(XNamespace ns, IDeviceCapability deviceCapability)
        {
            // With no component capabilities this returns null rather than an empty sequence, so
            // callers must check for null.
            if (!deviceCapability.ComponentCapabilities.Any()) return null;

            return deviceCapability.ComponentCapabilities.Select(kvp => SerializeApplication(ns, kvp));
        }
        private static ComponentCapability ParseApplication(XNamespace ns, XElement componentXml)
        {
            var result = new ComponentCapability();
            // Every application element needs a constraints child; if it is missing, Element
            // returns null and the Elements call throws.
            foreach (var constraintXml in componentXml.Element(ns + "constraints").Elements(ns + "constraint"))
            {
                // A constraint with no value attribute is stored as double.MaxValue. For example,
                // <constraint key="x"/> gives x = double.MaxValue.
                result.Constraints.Add((string)constraintXml.Attribute("key"), (double?)constraintXml.Attribute("value") ?? double.MaxValue);
            }
            return result;
        }
        private static void InternalParse(XNamespace ns, XElement root, IDeviceCapability deviceCapability)
        {
            var applicationsXml = root.Elements(ns + "application");
            // The collection is cleared before filling, so parsing replaces earlier data instead
            // of merging with it.
            deviceCapability.ComponentCapabilities.Clear();
            foreach (var application in applicationsXml)
            {
                deviceCapability.ComponentCapabilities.Add((string)application.Attribute("type"), ParseApplication(ns, application));
            }
        }
        private static XElement SerializeApplication(XNamespace ns, KeyValuePair<string, ComponentCapability> applicationKvp)
        {
            return new XElement(ns + "application",
                                new XAttribute("type", applicationKvp.Key),
                                new XElement(ns + "constraints",
                                             from kvp in applicationKvp.Value.Constraints
                                             select
                                                 new XElement(ns + "constraint", new XAttribute("key", kvp.Key), new XAttribute("value", kvp.Value))));
        }
    }
}
