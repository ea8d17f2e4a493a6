/*
 * Builds and reads the small info.xml descriptor that sits beside a project backup in device data
 * storage. SerializeToMemoryStream writes a DataStorage/Projects/Project element holding the fixed
 * project file name and the current store time. Parse loads an incoming stream into
 * InfoXmlDocument and then fills ParsedProject1FileName, ParsedStoreTime and StoreTimeSuffix from
 * the first Projects/Project entry. The parsed properties are instance state, so a caller reads
 * them right after Parse.
 */
namespace Selsatia.Sollemex.Core.DeviceDataStorage
{
    using System.Xml.Linq;
    using System.IO;
    using System.Linq;
    using System;
    using System.Globalization;
    using System.Text;
    using System.Xml;
    using Selsatia.Sollemex.Core.Extensions;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;
    using Selsatia.Sollemex.Core.Interfaces.DeviceDataStorage;

    public class DeviceDataStorageInfoXmlParser : IDeviceDataStorageInfoXmlParser
    {

        /// <summary>
        /// Relative file names under the device's project save URI: the service uploads the backup
        /// under Project1FileName and the descriptor under DataStoreInfoFileName.
        /// </summary>
        public const string Project1FileName = "project1.obvobex";
        public const string DataStoreInfoFileName = "info.xml";

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceDataStorageInfoXmlParser));

        public DeviceDataStorageInfoXmlParser()
        {
            ResetToBeParsedData();
            InfoXmlDocument = null;
        }

        public string ParsedProject1FileName { get; private set; }

        public string ParsedStoreTime { get; private set; }

        public string StoreTimeSuffix { get; private set; }
        public XDocument InfoXmlDocument { get; private set; }

        /// <summary>
        /// Writes a standalone UTF-8 document whose FileName is always Project1FileName,
        /// independent of any value parsed earlier.
        /// </summary>
        public MemoryStream SerializeToMemoryStream()
        {
            var settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;

            var ms = new MemoryStream();

            using (XmlWriter writer = XmlWriter.Create(ms, settings))
            {
                writer.WriteStartDocument(true);
                writer.WriteStartElement("DataStorage");
                writer.WriteStartElement("Projects");
                writer.WriteStartElement("Project");

                writer.WriteStartElement("FileName");
                writer.WriteValue(Project1FileName);
                writer.WriteEndElement();

                writer.WriteStartElement("StoreDate");
                // Local time, formatted with the invariant culture so that the invariant-culture
                // TryParse in ExtractPropertiesFromXDocument can read it back.
                writer.WriteValue(DateTime.Now.ToDateTimeString(CultureInfo.InvariantCulture));            
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            // The stream is rewound so the caller uploads from the first byte. CloseOutput is left
            // at its default, so disposing the writer flushes it without closing ms.
            ms.Position = 0;

            return ms;
        }
        public void Parse(Stream infoXmlStream)
        {
            // An XmlException from malformed input leaves Parse before extraction runs.
            using (var xmlReader = XmlReader.Create(infoXmlStream))
            {
                InfoXmlDocument = XDocument.Load(xmlReader);
            }

            ExtractPropertiesFromXDocument(InfoXmlDocument);
        }

        private void ResetToBeParsedData()
        {
            ParsedProject1FileName = null;
            ParsedStoreTime = null;
            StoreTimeSuffix = null;
        }

        private void ExtractPropertiesFromXDocument(XDocument xdoc)
        {
            // Clearing first means a failed or partial extraction never leaves values from an
            // earlier Parse call.
            ResetToBeParsedData();
            try
            {
                // Only the first Projects descendant counts. With no Projects element, First()
                // throws. With no Project child, oneProject is null and reading its FileName
                // throws. Both cases end in the catch below.
                var fileName = xdoc.Root
                    .Descendants("Projects").Select(projects => new
                    {
                        projects,
                        oneProject = projects.Element("Project")
                    })
                    .Select(projectNode =>
                    {
                        return projectNode.oneProject.Element("FileName");
                    });

                ParsedProject1FileName = fileName.First().Value;


                var storeDate = xdoc.Root
                    .Descendants("Projects").Select(projects => new
                    {
                        projects,
                        oneProject = projects.Element("Project")
                    })
                    .Select(projectNode =>
                    {
                        return projectNode.oneProject.Element("StoreDate");
                    });

                ParsedStoreTime = storeDate.First().Value;
                DateTime storeTimeDownloaded;
                if (DateTime.TryParse(ParsedStoreTime, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out storeTimeDownloaded))
                {
                    // On success the suffix is the date alone, as year-month-day digits. If
                    // TryParse fails, StoreTimeSuffix stays null while ParsedStoreTime keeps the
                    // raw text.
                    StoreTimeSuffix = storeTimeDownloaded.ToString("yyyy-MM-dd");
                }
            }
            catch (Exception)
            {
                ResetToBeParsedData();
                Log.Info("Parsing xml error occured: Values for FileName or StoreDate not found as expected.");
            }
        }
    }
}
