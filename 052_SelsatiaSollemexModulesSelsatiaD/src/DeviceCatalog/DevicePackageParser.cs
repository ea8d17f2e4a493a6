/*
 * Turns a device package archive into a device catalog model. Parse opens the archive once and,
 * while it is open, reads the required plug-in description, the optional OBVOBEX device
 * description, the OBVOBEX definitions documents and the OBVOBEX components documents. After
 * closing it, Parse builds the model, fills in product information and release notes, registers
 * channel services and default channels, and installs a lazy system-type provider. The nested
 * parsers map the two description XML formats to the DevicePlugin and DevicePackageDecription
 * records, and the two search-criteria classes pick documents by their root element name.
 * ParseDeviceDefinition and ParseDevicePlugInDescription each reopen the archive for a single
 * read.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Xml;
    using System.Xml.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Interfaces.DataPoints;
    using Selsatia.Sollemex.Core.Tags;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelCreationInformation;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Logging;

    using log4net;

    public class DevicePackageParser : IDevicePackageParser
    {
        #region Static Fields

        /// <summary>
        /// Logger shared by every instance and by the static helpers; it records the missing-folder
        /// error and failed package reads.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Fields

        /// <summary>
        /// Combined with ObvobexSubfolder to give the entry path "OBVOBEX/device.xml", which
        /// ReadObvobexDeviceDescription looks up.
        /// </summary>
        public const string ObvobexDeviceDescriptionFileName = "device.xml";

        /// <summary>
        ///   Name of the sub-folder in the *.dav file containing the OBVOBEX files.
        /// </summary>
        public const string ObvobexSubfolder = "OBVOBEX";

        /// <summary>
        ///   Name of the device plug-in description file (Sollemex NG).
        /// </summary>
        private const string DevicePlugInDescriptionFileName = "DevicePlugInDescription.xml";

        /// <summary>
        /// Registers a channel service for each model from the parsed definitions, and later hands
        /// that service back for the lazy system type lookup in Parse.
        /// </summary>
        private readonly IDeviceDefinitionServiceCollection channelServiceCollection;

        /// <summary>
        /// Turns the matching components documents into the collection that Parse passes on as
        /// default channel information.
        /// </summary>
        private readonly IDeviceInformationCollectionFactory createDefaultChannelInformationFactory;

        private readonly IDefaultChannelServiceCollection defaultChannelInformationCollection;

        private readonly IDefinitionsFactory definitionsFactory;

        private readonly IDevicePackageDescriptionParser devicePackageDescriptionParser;

        /// <summary>
        /// Path of the package archive. Every public Parse method opens it anew through zipFile and
        /// disposes the handle before returning.
        /// </summary>
        private readonly string devicePackageFileName;

        private readonly IDevicePluginParser devicePluginParser;

        private readonly IProductInformationService productInformationService;

        private readonly ITagFactory tagFactory;

        private readonly IZipFile zipFile;

        #endregion

        #region Constructors and Destructors

        public DevicePackageParser(
            string devicePackageFileName, 
            IZipFile zipFile, 
            IDevicePluginParser devicePluginParser, 
            IDevicePackageDescriptionParser devicePackageDescriptionParser, 
            IDefinitionsFactory definitionsFactory, 
            IProductInformationService productInformationService, 
            IDeviceDefinitionServiceCollection channelServiceCollection, 
            ITagFactory tagFactory, 
            IDeviceInformationCollectionFactory createDefaultChannelInformationFactory, 
            IDefaultChannelServiceCollection defaultChannelsInformationServiceCollection)
        {
            this.defaultChannelInformationCollection = defaultChannelsInformationServiceCollection;
            this.createDefaultChannelInformationFactory = createDefaultChannelInformationFactory;
            this.definitionsFactory = definitionsFactory;
            this.productInformationService = productInformationService;
            this.channelServiceCollection = channelServiceCollection;
            this.tagFactory = tagFactory;
            this.devicePackageDescriptionParser = devicePackageDescriptionParser;
            this.zipFile = zipFile;
            this.devicePackageFileName = devicePackageFileName;
            this.devicePluginParser = devicePluginParser;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Collects the root element of every archive entry that passes filter and whose root is
        /// named "definitions", then hands them to the factory as an array. ToArray forces all
        /// matching entries to load immediately, so within Parse the reads happen while the archive
        /// is still open. A null zip gives an empty array.
        /// </summary>
        public static IDefinitions GetDefinitions(
            IZipFile zip, IDefinitionsFactory definitionsFactory, Predicate<string> filter)
        {
            // only .XML-files containing valid definitions-xml
            var files = GetAllMatchingFiles(zip, filter, DefinitionsSearchCriteria.Match);

            return definitionsFactory.Create(files.ToArray());
        }

        /// <summary>
        /// Builds the catalog model in a fixed order: all archive reads happen inside the using
        /// block, the model is created from the plug-in data, product information is resolved, and
        /// the channel service is registered before the lazy system-type provider that looks it up.
        /// Any exception along the way, including a missing plug-in description, is logged and
        /// rethrown as DeviceCatalogNotValidException with the original as the inner exception.
        /// </summary>
        public IDeviceCatalogItemModel Parse()
        {
            try
            {
                DevicePackageDecription pkDescription = null;
                DevicePlugin devicePlugin = null;
                IDefinitions definitions = null;
                IDeviceInformationCollection defaultChannelInfo = null;

                using (var zip = this.zipFile.Open(this.devicePackageFileName))
                {
                    // Throws when DevicePlugInDescription.xml is missing, so such a package never
                    // reaches model creation; the OBVOBEX description read next may return null
                    // instead.
                    devicePlugin = this.ReadDevicePlugInDescription(zip);
                    pkDescription = this.ReadObvobexDeviceDescription(zip);
                    // The filter accepts entry names that start with "OBVOBEX" (case-sensitive)
                    // and end in ".xml" in any case: "OBVOBEX/defs.XML" passes, "obvobex/defs.xml"
                    // does not. OBVOBEX/device.xml also passes the filter but is dropped unless
                    // its root is "definitions".
                    definitions = GetDefinitions(
                        zip, definitionsFactory, name => name.StartsWith(ObvobexSubfolder) && name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase));
                    // Uses the same OBVOBEX filter as the definitions, but keeps only documents whose
                    // root is "components".
                    defaultChannelInfo = this.GetDefaultChannels(
                        zip, name => name.StartsWith(ObvobexSubfolder) && name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase));
                }

                // Starts with placeholders: an empty entity name and a ProductInfo built from the
                // plug-in type. These stay in place only if neither the service nor the OBVOBEX
                // description supplies product information. Tags are derived from the same type
                // string.
                var model = new DeviceCatalogItemModel(
                    string.Empty, 
                    devicePlugin.Type, 
                    devicePlugin.FirmwareVersion, 
                    devicePlugin.HardwareVersion, 
                    null, 
                    new ProductInfo(string.Empty, devicePlugin.Type, string.Empty), 
                    this.devicePackageFileName, 
                    devicePlugin.ResetNeeded) { Tags = this.tagFactory.GetTagObjectsFromDeviceType(devicePlugin.Type) };

                // try to fetch product information using the product information service
                if (!this.productInformationService.FetchProductInformation(model))
                {
                    // This fallback runs only when the service reports no product information; a
                    // package without OBVOBEX/device.xml keeps the placeholder.
                    if (pkDescription != null && pkDescription.ProductInformation != null)
                    {
                        model.ProductInformation = pkDescription.ProductInformation;
                    }
                }

                // Whichever ProductInfo won above also names the catalog entry.
                model.EntityName = model.ProductInformation.ProductName;

                // Without an OBVOBEX description, ReleaseNotes is left unassigned here.
                if (pkDescription != null)
                {
                    model.ReleaseNotes = pkDescription.ReleaseNotes;
                }

                // Initial channel creation at parse time of the device package
                this.channelServiceCollection.CreateChannelService(model, definitions);

                // Default channel creation at pares time of the device package
                this.defaultChannelInformationCollection.CreateDefaultChannelInformation(
                    model, defaultChannelInfo);

                // Create the provider for the lazy system type evaluation
                model.SetSystemType(
                    new Lazy<SystemTypeEnum>(() => this.channelServiceCollection.GetChannelService(model).GetSystemType()));

                return model;
            }
            catch (Exception ex)
            {
                Log.Error("Reading the DevicePackage failed with Error", ex);
                throw new DeviceCatalogNotValidException(
                    string.Format("File could not be read as zip file - expected device package {0}", this.devicePackageFileName), ex);
            }
        }

        /// <summary>
        /// Reads only the OBVOBEX device description and returns null when the package has none.
        /// Unlike Parse, exceptions from opening or parsing propagate unwrapped.
        /// </summary>
        public DevicePackageDecription ParseDeviceDefinition()
        {
            using (var zip = this.zipFile.Open(this.devicePackageFileName))
            {
                return this.ReadObvobexDeviceDescription(zip);
            }
        }

        /// <summary>
        /// Reads only the plug-in description. A missing entry surfaces as the
        /// DeviceCatalogNotValidException from ReadDevicePlugInDescription; other exceptions
        /// propagate unwrapped.
        /// </summary>
        public DevicePlugin ParseDevicePlugInDescription()
        {
            using (var zip = this.zipFile.Open(this.devicePackageFileName))
            {
                return this.ReadDevicePlugInDescription(zip);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Lazy iterator: nothing runs until the result is enumerated, including fetching the
        /// entries and logging the error, and each entry's XML is loaded only when the enumeration
        /// reaches it. Yields the root element of each entry accepted by filter whose loaded
        /// document satisfies match; a null zip yields nothing.
        /// </summary>
        private static IEnumerable<XElement> GetAllMatchingFiles(
            IZipFile zip, Predicate<string> filter, Predicate<XDocument> match)
        {
            if (zip != null)
            {
                var entries = zip.GetEntries(filter);

                // Reuses the entries as a list when possible, so the emptiness check and the loop
                // do not enumerate the source twice.
                var matches = entries as IList<IZipEntry> ?? entries.ToList();

                // When no entry passed the name filter, the error is logged but nothing is thrown;
                // the enumeration simply ends with no results.
                if (!matches.Any())
                {
                    Log.Error(string.Format("The device package does not contain the required folder '{0}'", ObvobexSubfolder));
                }

                foreach (var entry in matches)
                {
                    // only .XML-files containing valid definitions-xml
                    XDocument doc = entry.LoadXml();
                    if (match(doc))
                    {
                        yield return doc.Root;
                    }
                }
            }
        }

        /// <summary>
        /// Same selection as GetDefinitions, but keeps documents whose root is "components". The
        /// lazy sequence goes straight to the factory, so entries are read only when the factory
        /// enumerates it.
        /// </summary>
        private IDeviceInformationCollection GetDefaultChannels(IZipFile devicePackageZip, Predicate<string> filter)
        {
            // only .XML-files containing valid definitions-xml
            var files = GetAllMatchingFiles(devicePackageZip, filter, ComponentSearchCriteria.Match);

            return this.createDefaultChannelInformationFactory.Create(files);
        }

        /// <summary>
        /// Looks the entry up at the archive root by its exact name. Absence is the one case turned
        /// into a DeviceCatalogNotValidException carrying the archive name.
        /// </summary>
        private DevicePlugin ReadDevicePlugInDescription(IZipFile zip)
        {
            var entry = zip[DevicePlugInDescriptionFileName];
            if (entry == null)
            {
                throw new DeviceCatalogNotValidException("device plugin description not found on device-package.", zip.Name);
            }

            return this.devicePluginParser.Parse(entry.LoadXml());
        }

        /// <summary>
        /// Returns null when OBVOBEX/device.xml is absent; callers must accept a null description.
        /// </summary>
        private DevicePackageDecription ReadObvobexDeviceDescription(IZipFile zip)
        {
            // Builds the path "OBVOBEX/device.xml" with a forward slash.
            var entry = zip[string.Format("{0}/{1}", ObvobexSubfolder, ObvobexDeviceDescriptionFileName)];

            if (entry != null)
            {
                return this.devicePackageDescriptionParser.Parse(entry.LoadXml());
            }
            else
            {
                // only Sollemex-NG-device-package contains a device description
                return null;
            }
        }
        #endregion

        /// <summary>
        ///   This class represents a single component and its parsed description.
        /// </summary>
        public class DevicePackageDecription
        {
            #region Public Properties

            /// <summary>
            /// Set by the description parser from the UI culture name and the localized device
            /// name, with an empty string as the third value.
            /// </summary>
            public ProductInfo ProductInformation { get; internal set; }

            /// <summary>
            /// Holds one entry per split line of the release notes whose code matches the UI
            /// culture; it is empty when none match.
            /// </summary>
            public List<string> ReleaseNotes { get; set; }

            #endregion
        }

        /// <summary>
        ///   This class represents a single component as described in the device plug-in description.
        /// </summary>
        public class DevicePlugin
        {
            #region Public Properties

            public string FirmwareVersion { get; internal set; }

            public string HardwareVersion { get; internal set; }

            public bool ResetNeeded { get; internal set; }

            public string Type { get; internal set; }

            /// <summary>
            /// Stays 0 unless the plug-in description has an XmlRpc element.
            /// </summary>
            public int XmlRpcPort { get; internal set; }

            public string XmlRpcUrl { get; internal set; }

            #endregion
        }

        #region Nested Types

        /// <summary>
        /// Reads an OBVOBEX device description whose root is "obvobexDeviceDefinition". The device
        /// name and release notes are both chosen by the current thread's UI culture name, read at
        /// call time. That same culture name is stored in the resulting ProductInfo.
        /// </summary>
        internal class DevicePackageDescriptionParser : IDevicePackageDescriptionParser
        {
            #region Public Methods and Operators

            public DevicePackageDecription Parse(XDocument doc)
            {
                CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;

                var xRoot = doc.Element("obvobexDeviceDefinition");

                // The "name" element is expected here: its children give the localized names, and
                // its own Value attribute is the fallback.
                string localizedDeviceName = ExtractLocalizedDeviceName(xRoot.Element("name"), currentCulture.Name);
                // ToList runs the lazy extraction now, on this thread, so the description holds
                // plain strings rather than a deferred query.
                var localizedReleaseNotes = ExtractReleaseNotes(xRoot.Element("releasenotes")).ToList();

                var pkDescription = new DevicePackageDecription
                                        {
                                            ProductInformation =
                                                new ProductInfo(currentCulture.Name, localizedDeviceName, string.Empty), 
                                            ReleaseNotes = localizedReleaseNotes
                                        };
                return pkDescription;
            }

            #endregion

            #region Methods

            /// <summary>
            /// Returns the Value of the first child whose code attribute equals culture exactly
            /// (ordinal and case-sensitive). With culture "de-DE", a child coded "de-DE" matches
            /// but "de" or "de-de" does not. Children without a code attribute are skipped; with no
            /// match the element's own Value attribute is returned.
            /// </summary>
            private static string ExtractLocalizedDeviceName(XElement element, string culture)
            {
                var localizedNames = element.Elements();
                foreach (var localizedName in localizedNames)
                {
                    var languageCode = localizedName.Attribute("code");
                    if (languageCode != null && languageCode.Value.Equals(culture))
                    {
                        // language code in the file matches requested culture - return this name
                        return localizedName.Attribute("Value").Value;
                    }
                }

                // no matching culture found, return the default name
                return element.Attribute("Value").Value;
            }

            /// <summary>
            /// Yields nothing when the releasenotes element is absent. For every child whose code
            /// equals the UI culture name, it splits the Value attribute and yields the pieces, so
            /// two matching children contribute their lines one after the other.
            /// </summary>
            private static IEnumerable<string> ExtractReleaseNotes(XElement element)
            {
                if (element != null)
                {
                    IEnumerable<XElement> localizedReleaseNotes = element.Elements();
                    CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;

                    foreach (XElement localizedReleaseNote in localizedReleaseNotes)
                    {
                        var languageCode = localizedReleaseNote.Attribute("code");
                        if (languageCode != null && languageCode.Value.Equals(currentCulture.Name))
                        {
                            // split up line breaks      
                            foreach (string singleLine in localizedReleaseNote.Attribute("Value").Value.Split(new[] { "\\r\\n", "\\n\\r", "\\r", "\\n" }, StringSplitOptions.None))
                            {
                                yield return singleLine;
                            }    
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Reads the DevicePlugInDescription document. The device type is Manufacturer followed
        /// directly by Model, for example "Mfr" and "M1" give "MfrM1". The firmware version, reset
        /// flag and hardware revision come from DeviceInfo, and the XML-RPC endpoint comes from the
        /// optional DataApplicationLayer/XmlRpc element.
        /// </summary>
        internal class DevicePluginParser : IDevicePluginParser
        {
            #region Public Methods and Operators

            public DevicePlugin Parse(XDocument doc)
            {
                var root = doc.Element("DevicePlugInDescription");
                var deviceInfo = root.Element("DeviceInfo");

                // type
                string manufacturer = deviceInfo.Element("Manufacturer").Attribute("Value").Value;
                string model = deviceInfo.Element("Model").Attribute("Value").Value;
                string typeInfo = string.Format("{0}{1}", manufacturer, model);

                // firmware
                string firmwareVersion = deviceInfo.Element("Firmware").Attribute("Version").Value;
                string firmwareReset = deviceInfo.Element("Firmware").Attribute("ResetAfterUpdate").Value;

                // hardware
                string hardwareVersion =
                    deviceInfo.Element("SupportedHwRevs").Element("HwRev").Attribute("Value").Value;

                // Rejects empty values; typeInfo is empty only when both manufacturer and model
                // are empty.
                if (string.IsNullOrEmpty(typeInfo) || string.IsNullOrEmpty(firmwareVersion)
                    || string.IsNullOrEmpty(hardwareVersion))
                {
                    throw new DeviceCatalogNotValidException(
                        "Not all relevant fields available in device package to read device information.");
                }

                // ResetNeeded is true only when ResetAfterUpdate is exactly "Required"
                // (case-sensitive); any other value gives false.
                var devicePlugin = new DevicePlugin
                                       {
                                           Type = typeInfo, 
                                           FirmwareVersion = firmwareVersion, 
                                           HardwareVersion = hardwareVersion, 
                                           ResetNeeded = firmwareReset == "Required"
                                       };

                var dataLayer = root.Element("DataApplicationLayer");

                // Without DataApplicationLayer or XmlRpc, XmlRpcUrl stays null and XmlRpcPort
                // stays 0.
                if (dataLayer != null)
                {
                    var configInterface = dataLayer.Element("XmlRpc");

                    if (configInterface != null)
                    {
                        devicePlugin.XmlRpcUrl = configInterface.Attribute("Url").Value;
                        // XmlConvert.ToUInt16 accepts only 0 to 65535, so a port such as "70000"
                        // or a non-numeric value throws here.
                        devicePlugin.XmlRpcPort = XmlConvert.ToUInt16(configInterface.Attribute("Port").Value);
                    }
                }

                return devicePlugin;
            }

            #endregion
        }

        /// <summary>
        /// Accepts a loaded document only if its root element is named "components"; a null
        /// document is rejected.
        /// </summary>
        private static class ComponentSearchCriteria
        {
            #region Public Methods and Operators

            public static bool Match(XDocument document)
            {
                if (document != null)
                {
                    var xEl = document.Element("components");
                    return xEl != null;
                }

                return false;
            }

            #endregion
        }

        /// <summary>
        /// Same check for a root named "definitions"; GetDefinitions uses it to pick definition
        /// documents.
        /// </summary>
        private static class DefinitionsSearchCriteria
        {
            #region Public Methods and Operators

            public static bool Match(XDocument document)
            {
                if (document != null)
                {
                    var xEl = document.Element("definitions");
                    return xEl != null;
                }

                return false;
            }

            #endregion
        }

        #endregion
    }
}
