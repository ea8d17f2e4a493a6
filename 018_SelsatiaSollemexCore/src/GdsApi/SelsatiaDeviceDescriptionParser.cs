/*
 * Turns a device description XML string into a SelsatiaDeviceDescription. Parse loads the text
 * once, then reads the MAC address, firmware and hardware values through GetDeviceValue and builds
 * a name-to-boolean health map through GetHealthStates before logging the result.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.GdsApi
{
    /// <summary>
    /// Parser for UPNP device description directories.
    /// </summary>
    public class SelsatiaDeviceDescriptionParser : ISelsatiaDeviceDescriptionParser
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(SelsatiaDeviceDescriptionParser));

        /// <summary>
        /// Parse the UPNP SELSATIA device description string into an informative object.
        /// </summary>
        /// <param name="selsatiaDeviceDescription">The UPNP SELSATIA device description as a string.</param>
        /// <returns>The parsed description.</returns>
        public ISelsatiaDeviceDescription Parse(string selsatiaDeviceDescription)
        {
            // Malformed or empty input makes XDocument.Parse throw an XmlException, which is not
            // caught here.
            XDocument xdoc = XDocument.Parse(selsatiaDeviceDescription);
            SelsatiaDeviceDescription result = new SelsatiaDeviceDescription(
                GetDeviceValue(xdoc, "Ethernet", "MacAddress"),
                GetDeviceValue(xdoc, "FirmwareVersion", "Value"),
                GetDeviceValue(xdoc, "HwRev", "Value"),
                GetHealthStates(xdoc));

            Log.Debug(string.Format("Parsed Selsatia Device Description: {0}", result));

            return result;
        }

        private IHealthStates GetHealthStates(XDocument selsatiaDeviceDescriptionDocument)
        {
            HealthStates healthStates = new HealthStates();

            // Matches only an un-namespaced HealthState element; SingleOrDefault throws if there
            // are two or more, and none gives an empty collection.
            XElement healthXmlElement = selsatiaDeviceDescriptionDocument.Descendants().SingleOrDefault(me => me.Name == "HealthState");

            if (healthXmlElement != null)
            {
                foreach (var element in healthXmlElement.Descendants())
                {
                    // Every nested element at any depth must carry both Name and Value attributes,
                    // or this throws; Value must be an XML boolean such as "true" or "0".
                    healthStates.Add(element.Attribute("Name").Value, XmlConvert.ToBoolean(element.Attribute("Value").Value));
                }
            }

            return healthStates;
        }

        private string GetDeviceValue(XDocument doc, string elementName, string attributeName = null)
        {
            if (doc != null)
            {
                // Compares local names only, so namespaces are ignored, and the first match in
                // document order wins.
                XElement element = doc.Descendants().Where(e => e.Name.LocalName == elementName).FirstOrDefault();

                if (element != null)
                {
                    if (attributeName != null)
                    {
                        XAttribute attribute = element.Attributes().Where(a => a.Name.LocalName == attributeName).FirstOrDefault();
                        if (attribute != null)
                        {
                            return attribute.Value;
                        }
                    }

                    // Used when no attribute name is given or the attribute is absent, so
                    // <HwRev>B</HwRev> yields "B".
                    return element.Value;
                }
            }

            // A missing element gives an empty string rather than null.
            return string.Empty;
        }
    }
}
