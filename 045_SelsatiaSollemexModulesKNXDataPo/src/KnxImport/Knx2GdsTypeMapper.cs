/*
 * Loads rows that map KNX data point type ids to a data point URN plus range, resolution, unit,
 * length and format, and serves them by type id. The nested factory reads an XML file from the
 * folder of the executing assembly, or takes any given element. It builds one mapping per
 * DataPointMapping element found at any depth and adds each to a fresh mapper through AddMapping.
 * Lookups then go through GetMappingFor or through the whole dictionary.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    public class Knx2GdsTypeMapper
    {
        public class Knx2GdsTypeMapping
        {
            public string DataTypeKnx { get; internal set; }

            public string DataPointUrn { get; internal set; }

            public string Min { get; internal set; }

            public string Max { get; internal set; }

            public string Resolution { get; internal set; }

            public string Unit { get; internal set; }

            public int MaxLen { get; internal set; }

            public string Format { get; internal set; }
        }

        private readonly IDictionary<string, Knx2GdsTypeMapping> dictionary = new Dictionary<string, Knx2GdsTypeMapping>();

        public Knx2GdsTypeMapping GetMappingFor(string knxDpt)
        {
            // An id with no mapping throws KeyNotFoundException, so callers wanting a soft check
            // can test the GetAllTypeMappings dictionary first.
            return this.dictionary[knxDpt];
        }

        public void AddMapping(Knx2GdsTypeMapping mapping)
        {
            // Mappings are keyed by DataTypeKnx, so a repeated type id in the XML throws
            // ArgumentException, and a missing DataType_KNX element gives a null key and
            // ArgumentNullException.
            this.dictionary.Add(mapping.DataTypeKnx, mapping);
        }

        public IDictionary<string, Knx2GdsTypeMapping> GetAllTypeMappings()
        {
            // Returns the live dictionary rather than a copy, so any change a caller makes alters
            // later lookups.
            return this.dictionary;
        }

        public class Knx2GdsTypeMappingsFactory
        {
            /// <summary>
            /// Create <see cref="Knx2GdsTypeMapper"/> object from xml located in executing folder.
            /// </summary>
            /// <returns>An instance of <see cref="Knx2GdsTypeMapper"/>.</returns>
            public Knx2GdsTypeMapper Create()
            {
                string current = Assembly.GetExecutingAssembly().Location;
                string curentDirectory = Path.GetDirectoryName(current);
                string xmlFilePath = Path.Combine(curentDirectory, "Knx2GdsTypeMapping.xml");

                var doc = XDocument.Load(xmlFilePath);
                return this.Create(doc.Root);
            }

            public Knx2GdsTypeMapper Create(XElement xml)
            {
                var result = new Knx2GdsTypeMapper();

                foreach (var mappingXml in xml.Descendants("DataPointMapping"))
                {
                    // A missing or empty MaxLen means no limit, stored as int.MaxValue. The text
                    // "8" gives 8, and text that is not a number makes the int? cast throw.
                    Knx2GdsTypeMapping knx2GdsTypeMapping = new Knx2GdsTypeMapping
                    {
                        DataTypeKnx = (string)mappingXml.Element("DataType_KNX"),
                        DataPointUrn = (string)mappingXml.Element("DataPointURN"),
                        Min = (string)mappingXml.Element("Min"),
                        Max = (string)mappingXml.Element("Max"),
                        Resolution = (string)mappingXml.Element("Resolution"),
                        Unit = (string)mappingXml.Element("Unit"),
                        MaxLen = string.IsNullOrEmpty((string)mappingXml.Element("MaxLen")) ? int.MaxValue : (int?)mappingXml.Element("MaxLen") ?? int.MaxValue,
                        Format = (string)mappingXml.Element("Format"),
                    };

                    result.AddMapping(knx2GdsTypeMapping);
                }

                return result;
            }
        }
    }
}
