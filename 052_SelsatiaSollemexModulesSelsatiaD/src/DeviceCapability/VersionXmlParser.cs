/*
 * Converts between a versions XML list of "component" elements and deviceCapability.Versions, a
 * dictionary from component name to IVersion. ParseDocument reads the elements without a
 * namespace, while Parse reads them in XmlNamespace.Configuration. Both replace Versions with a
 * new dictionary. Serialize turns each entry back into a component element with name and version
 * attributes in the caller's namespace.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCapability
{
   using System.Collections.Generic;
   using System.Linq;
   using System.Xml.Linq;
   using Selsatia.Sollemex.Core.Contracts.Device.Capability;
   using Selsatia.Sollemex.Universal.Extensions;
   using Selsatia.Sollemex.Universal.Infrastructure;
   using Selsatia.Sollemex.Universal.Version;

   public class VersionXmlParser : IDeviceCapabilityXmlFileParser
   {
      private const string NameAttribute = "name";

      private const string VersionAttribute = "version";

    private const string ComponentName = "component";

      private const string VersionsXmlFileName = "versions.xml";

      public string SerializationKey => "Versions";

      public string FileName => VersionsXmlFileName;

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
         // With no versions this returns null, not an empty sequence.
         if (deviceCapability.Versions == null || !deviceCapability.Versions.Any())
         {
            return null;
         }

         // Select is deferred, so the elements are built only when the result is enumerated, from
         // Versions as it is at that time.
         return deviceCapability.Versions.Select(kvp => SerializeKvp(ns, kvp));
      }

     private static void InternalParse(XNamespace ns, XElement root, IDeviceCapability deviceCapability)
      {
         IDictionary<string, IVersion> compVersions = new Dictionary<string, IVersion>();

         var xElementCollection = root.Elements(ns + ComponentName);

         // Each name/version pair is added as it is read. A repeated name makes the dictionary Add
         // throw, and the Version constructor parses the version attribute.
         xElementCollection.Select(comp => new KeyValuePair<string, IVersion>(comp.Attribute(NameAttribute).Value, new Version(comp.Attribute(VersionAttribute).Value))).Foreach(((ICollection<KeyValuePair<string, IVersion>>)compVersions).Add);

         // Assigned only after every element has parsed, so a failure leaves the existing Versions
         // untouched.
         deviceCapability.Versions = compVersions;
      }

      private static XElement SerializeKvp(XNamespace ns, KeyValuePair<string, IVersion> arg)
      {
         return new XElement(
            ns + ComponentName,
            new XAttribute(NameAttribute, arg.Key),
            new XAttribute(VersionAttribute, arg.Value.ToString()));
      }
   }
}
