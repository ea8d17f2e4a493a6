/*
 * Reads a KNX master data XML file and keeps its data point types and subtypes in two dictionaries
 * keyed by id. The nested factory loads the file and first gathers the translated texts for the
 * language in the current settings. It then walks each DatapointType element, adding the type and
 * then its DatapointSubtype children. Each type or subtype takes its translated text when its Id
 * has one, and otherwise the Text attribute. Lookups by id return null when the id is unknown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Selsatia.Sollemex.Universal.Properties;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    public class KnxMasterData
    {
        public DataPointType GetDatapointType(string knxDataPointTypeId)
        {
            if (this.knxDataPointTypes.ContainsKey(knxDataPointTypeId))
            {
                return this.knxDataPointTypes[knxDataPointTypeId];
            }

            return null;
        }

        public IEnumerable<DataPointSubType> GetSubTypes()
        {
            // The result is evaluated lazily over the live dictionary, so subtypes added after
            // this call show up when the result is enumerated.
            return this.knxDataPointSubtypes.Select(kvp => kvp.Value);
        }

        readonly IDictionary<string, DataPointType> knxDataPointTypes = new Dictionary<string, DataPointType>();

        readonly IDictionary<string, DataPointSubType> knxDataPointSubtypes = new Dictionary<string, DataPointSubType>();

        public void AddDataPointType(DataPointType dataPointType)
        {
            // A repeated type Id makes Add throw ArgumentException.
            this.knxDataPointTypes.Add(dataPointType.Id, dataPointType);
        }

        public DataPointSubType GetDatapointSubtype(string id)
        {
            if (this.knxDataPointSubtypes.ContainsKey(id))
            {
                return this.knxDataPointSubtypes[id];
            }

            return null;
        }

        public void AddDataPointSubType(DataPointSubType dataPointSubType)
        {
            // Subtypes of all main types share this one dictionary, so a subtype Id repeated under
            // two types also throws.
            this.knxDataPointSubtypes.Add(dataPointSubType.Id, dataPointSubType);
        }

        public class DataPointType
        {
            public DataPointType(string id, string number, string name, string text, int sizeInBit, bool isDefault = false)
            {
                this.Id = id;
                this.Number = number;
                this.Name = name;
                this.Text = text;
                this.SizeInBit = sizeInBit;
                this.IsDefault = isDefault;
            }

            public int SizeInBit { get; private set; }
            public string Id { get; private set; }
            public string Number { get; private set; }
            public string Name { get; private set; }
            public string Text { get; private set; }
            public bool IsDefault { get; private set; }
        }

        /// <summary>
        /// Like DataPointType, but without a bit size.
        /// </summary>
        public class DataPointSubType
        {
            public DataPointSubType(string id, string number, string name, string text, bool isDefault = false)
            {
                this.Id = id;
                this.Number = number;
                this.Name = name;
                this.Text = text;
                this.IsDefault = isDefault;
            }

            public string Id { get; private set; }
            public string Number { get; private set; }
            public string Name { get; private set; }
            public string Text { get; private set; }
            public bool IsDefault { get; private set; }
        }

        public class KnxMasterDataFactory
        {
            /// <summary>
            /// Maps a text RefId to its translated text for the current language, and is filled by
            /// LoadTranslations before any type is built.
            /// </summary>
            private IDictionary<string, string> translations = new Dictionary<string, string>();

            /// <summary>
            /// This instance is kept across calls. A second Create on the same factory adds into
            /// the same object and translation map, so ids already loaded make Add throw. Use one
            /// factory per load.
            /// </summary>
            private KnxMasterData knxMasterData;

            public KnxMasterData Create()
            {
                string location = Assembly.GetExecutingAssembly().Location;
                string curentDirectory = Path.GetDirectoryName(location);
                string knxMasterFilePath = Path.Combine(curentDirectory, "knx_master.xml");
                return Create(knxMasterFilePath);
            }

            public KnxMasterData Create(string filePath)
            {
                XDocument doc = XDocument.Load(filePath);
                if (this.knxMasterData == null)
                {
                    this.knxMasterData = new KnxMasterData();
                }

                // Translations must load first, because both element factories look up each Id in
                // them while building.
                LoadTranslations(doc);

                LoadMainTypes(doc);

                return this.knxMasterData;
            }

            private void LoadMainTypes(XDocument knxMasterDataXml)
            {
                // Element names in the file are qualified with the root's default namespace, so
                // every lookup prefixes it.
                XNamespace ns = knxMasterDataXml.Root.GetDefaultNamespace();
                foreach (var mainType in knxMasterDataXml.Descendants(ns + "DatapointType"))
                {
                    var dataPointType = DataPointTypeFactory.Create(mainType, this.translations);

                    this.knxMasterData.AddDataPointType(dataPointType);

                    LoadSubtype(mainType);
                }
            }

            private void LoadSubtype(XElement mainTypeXml)
            {
                var dataPointSubtypeXmlTypes = mainTypeXml.GetDefaultNamespace();
                // A DatapointType without a DatapointSubtypes child makes Element return null, and
                // the Elements call then throws NullReferenceException.
                foreach (var subType in mainTypeXml.Element(dataPointSubtypeXmlTypes + "DatapointSubtypes").Elements(dataPointSubtypeXmlTypes + "DatapointSubtype"))
                {
                    var dataPointSubType = DataPointSubtypeFactory.Create(subType, this.translations);

                    this.knxMasterData.AddDataPointSubType(dataPointSubType);
                }
            }

            private void LoadTranslations(XDocument knxMasterDataXml)
            {
                var masterNameSpace = knxMasterDataXml.Root.GetDefaultNamespace();
                string userLanguage = Settings.Default.CurrentLanguage;
                // Picks the language element whose Identifier attribute equals the configured
                // language. If any step of the path is missing, no translations load and texts
                // fall back to the Text attributes.
                var element = knxMasterDataXml.Element(masterNameSpace + "KNX")?.Element(masterNameSpace + "MasterData")?.Element(masterNameSpace + "Languages")?.Elements().FirstOrDefault(e => e.Attribute("Identifier")?.Value == userLanguage);
                var list = element?.Element(masterNameSpace + "TranslationUnit")?.Elements();
                if (list != null)
                {
                    foreach (var translation in list)
                    {
                        var textId = translation.Attribute("RefId")?.Value;
                        var text = translation.Element(masterNameSpace + "Translation")?.Attribute("Text")?.Value;
                        // A missing RefId throws ArgumentNullException and a repeated one throws
                        // ArgumentException. A missing Translation stores null, which then
                        // replaces the Text attribute for that id.
                        this.translations.Add(textId, text);
                    }
                }
            }

            private static class DataPointTypeFactory
            {
                public static DataPointType Create(XElement dataPointTypeXml, IDictionary<string, string> dictionary)
                {
                    // The Id doubles as the translation key, so without an Id attribute it is null
                    // and ContainsKey throws ArgumentNullException.
                    string id = (string)dataPointTypeXml.Attribute("Id");
                    // A missing SizeInBit gives 0 and a missing Default gives false. Text that is
                    // not a number or a boolean makes the cast throw FormatException.
                    return new DataPointType(
                    (string)dataPointTypeXml.Attribute("Id"),
                    (string)dataPointTypeXml.Attribute("Number"),
                    (string)dataPointTypeXml.Attribute("Name"),
                    dictionary.ContainsKey(id) ? dictionary[id] : (string)dataPointTypeXml.Attribute("Text"),
                    (int?)dataPointTypeXml.Attribute("SizeInBit") ?? 0,
                    (bool?)dataPointTypeXml.Attribute("Default") ?? false);
                }
            }

            private static class DataPointSubtypeFactory
            {
                public static DataPointSubType Create(XElement dataPointTypeXml, IDictionary<string, string> dictionary)
                {
                    string id = (string)dataPointTypeXml.Attribute("Id");
                    return new DataPointSubType(
                    id,
                    (string)dataPointTypeXml.Attribute("Number"),
                    (string)dataPointTypeXml.Attribute("Name"),
                    dictionary.ContainsKey(id) ? dictionary[id] : (string)dataPointTypeXml.Attribute("Text"),
                    (bool?)dataPointTypeXml.Attribute("Default") ?? false);
                }
            }
        }
    }
}
