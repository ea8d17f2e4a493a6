/*
 * Reads a components XML document into a device capability. Parse first stores the root's
 * SystemType attribute in the parser's field. It then turns each "component" child into a
 * Component and adds it to deviceCapability.Components under its urn attribute. For each
 * component, child elements supply the type code, a key/value property dictionary, channel urn
 * counts and localized product entries. ParseComponent converts the stored system type for every
 * component, so the field must be set before components are parsed. Serialize yields no elements.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCapability
{
   using System.Collections.Generic;
   using System.Linq;
   using System.Xml;
   using System.Xml.Linq;
   using Selsatia.Sollemex.Core.Contracts;
   using Selsatia.Sollemex.Core.Contracts.Device;
   using Selsatia.Sollemex.Core.Contracts.Device.Capability;
   using Selsatia.Sollemex.Universal.Extensions;
   using System;

   public class ComponentXmlParser : IDeviceCapabilityXmlFileParser
   {
      /// <summary>
      /// Read from the Product element and shared by every ProductInfo built for that component.
      /// </summary>
      private const string OrderNumberAttributeName = "orderNumber";
      /// <summary>
      /// Turns the stored system type string into SystemTypeEnum once per parsed component.
      /// </summary>
      private readonly SystemTypeEnumConverter systemTypeEnumConverter = new SystemTypeEnumConverter();
      /// <summary>
      /// Set by each Parse call and read by ParseComponent, so an instance keeps the last parsed
      /// document's value between calls.
      /// </summary>
      private string systemType = string.Empty;

      public string SystemType => systemType;
      public string FileName => "components.xml";
      public string SerializationKey => "components";

      public void Parse(XElement root, IDeviceCapability deviceCapability)
      {
         // This must come before ParseComponents, because ParseComponent reads systemType when it
         // builds each Component.
         systemType = ParseSystemType(root);

         ParseComponents(root, deviceCapability);
         ParseDevice(root, deviceCapability);
      }

      public void ParseDocument(XDocument document, IDeviceCapability deviceCapability)
      {
         Parse(document.Root, deviceCapability);
      }

      public IEnumerable<XElement> Serialize(XNamespace ns, IDeviceCapability deviceCapability)
      {
         return new XElement[0];
      }

      private string ParseSystemType(XElement root)
      {
         // A root without the attribute gives an empty string, which is then handed to the
         // converter for every component.
         if (root.Attribute("SystemType") != null)
         {
            return root.Attribute("SystemType").Value;
         }

         return string.Empty;
      }

      private string ParseUrnFromChannel(XElement arg)
      {
         return arg.Attribute("urn").Value;
      }

      private int CountFromChannel(XElement arg)
      {
         // A missing count attribute, or a value that is not an integer such as "two", throws here
         // and stops the whole parse.
         return int.Parse(arg.Attribute("count").Value);
      }

      private Dictionary<string, int> ParseChannels(XElement node)
      {
         // Maps channel urn to count; for example, a channel with urn "a" and count "2" gives {a:
         // 2}. With no channels element the dictionary is empty, and a repeated urn makes Add
         // throw.
         Dictionary<string, int> channels = new Dictionary<string, int>();
         XElement channelNode = node.Element("channels");
         if (channelNode != null)
         {
            IList<XElement> channelNodes = channelNode.Elements("channel").ToList();
            if (channelNodes.Any())
            {
               foreach (XElement channel in channelNodes)
               {
                  channels.Add(ParseUrnFromChannel(channel), CountFromChannel(channel));
               }
            }
         }

         return channels;
      }

      private Component ParseComponent(XElement node)
      {
         IEnumerable<string> channels = null;
         IEnumerable<ProductInfo> productInfos = null;
         string componentTypeCode = string.Empty;
         Dictionary<string, string> componentPropertyDictionary = null;

         componentTypeCode = ParseComponentTypeCode(node);
         componentPropertyDictionary = ParseComponentPropertyDictionary(node);
         // Only the urns go into the channel list; the counts are attached separately through
         // ChannelTypeCounts below.
         channels = ParseChannels(node).Keys;
         productInfos = ParseProductInfo(node).ToList();
         XAttribute showInCatalogAttribute = node.Attribute("ObvobexShowInCatalog");
         // When the attribute is absent the component gets false. When it is present,
         // XmlConvert.ToBoolean accepts "true", "false", "1" or "0" and throws on anything else.
         if (showInCatalogAttribute != null)
         {
            return new Component(productInfos, channels, componentPropertyDictionary, componentTypeCode, (SystemTypeEnum)this.systemTypeEnumConverter.ConvertFrom(this.systemType), XmlConvert.ToBoolean(showInCatalogAttribute.Value))
            {
               ChannelTypeCounts = ParseChannels(node)
            };
         }
         else
         {
            return new Component(productInfos, channels, componentPropertyDictionary, componentTypeCode, (SystemTypeEnum)this.systemTypeEnumConverter.ConvertFrom(this.systemType), false)
            {
               ChannelTypeCounts = ParseChannels(node)
            };
         }
      }

      private Dictionary<string, string> ParseComponentPropertyDictionary(XElement node)
      {
         Dictionary<string, string> dict = new Dictionary<string, string>();
         XElement componentPropertyDictionaryNode = node.Element("ComponentPropertyDictionary");
         if (componentPropertyDictionaryNode != null)
         {
            // Every child element counts as an entry, whatever its name. The lowercase "key" and
            // "value" attributes are read, and a repeated key makes Add throw.
            foreach (XElement entryNode in componentPropertyDictionaryNode.Elements())
            {
               dict.Add(entryNode.Attribute("Key".ToLower()).Value, entryNode.Attribute("Value".ToLower()).Value);
            }
         }

         return dict;
      }

      private string ParseComponentTypeCode(XElement node)
      {
         XElement componentTypeNode = node.Element("ComponentTypeCode");
         if (componentTypeNode != null)
         {
            // Once a ComponentTypeCode element exists, its Id attribute must be present.
            return componentTypeNode.Attribute("Id").Value;
          }
         return string.Empty;
      }

      private void ParseComponents(XElement root, IDeviceCapability deviceCapability)
      {
         IEnumerable<XElement> components = root.Elements("component");
         components.ForEach(c =>
         {
            // The component is parsed before its urn attribute is read, so a parse failure aborts
            // before anything is added.
            Component component = ParseComponent(c);
            deviceCapability.Components.Add(c.Attribute("urn").Value, component);
         });
      }

      private void ParseDevice(XElement root, IDeviceCapability deviceCapability)
      {
      }

      private ProductInfo ParseLocalized(XElement productNode, XElement localizedNode)
      {
         // Combines the localized entry's "code" and capitalised "Value" attributes with the
         // Product element's orderNumber.
         return new ProductInfo(localizedNode.Attribute("code").Value, localizedNode.Attribute("Value").Value, productNode.Attribute(OrderNumberAttributeName).Value);
      }

      /// <summary>
      /// Returns one ProductInfo per localized child of Product. A missing Product element, or one
      /// with no localized children, gives an empty list.
      /// </summary>
      private IEnumerable<ProductInfo> ParseProductInfo(XElement node)
      {
         IList<ProductInfo> productInfos = new List<ProductInfo>();
         XElement productNode = node.Element("Product");
         if (productNode != null)
         {
            IList<XElement> localizedNodes = productNode.Elements("localized").ToList();
            if (localizedNodes.Any())
            {
               localizedNodes.Select(loc => ParseLocalized(productNode, loc)).ForEach(productInfos.Add);
            }

            return productInfos;
         }

         return new List<ProductInfo>();
      }
   }
}
