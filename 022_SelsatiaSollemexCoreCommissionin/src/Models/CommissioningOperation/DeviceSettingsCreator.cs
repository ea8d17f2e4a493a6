/*
 * Builds a zip archive with a single devicesettings.xml entry for a physical device. ExportAsync
 * calls TryCreateDeviceSettings, which calls TryCollectDeviceSettings to build one parameter
 * element for each configurable package parameter it finds on the device's sub-devices. The
 * elements are then placed into the parameters node of an XML template from resources, and an XML
 * declaration is added. CheckNecessityAsync is separate and reports whether the device's package
 * supports the DeviceSettings feature. Package lookups use the project package collection keyed by
 * the device's PackageId, and lookup failures are logged and returned as false or null instead of
 * thrown.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.CommissioningOperation
{
    using ConfigurationServiceClient.Contracts;
    using log4net;
    using Contracts.Components;
    using Contracts.DevicePackage;
    using Contracts.Parameter;
    using Contracts.Device;
    using Contracts.Package;
    using Contracts.DataPoints;
    using Core.Commissioning.Interfaces;
    using NotTranslatedResources;
    using Modules.SelsatiaDevice.Contracts.Package;
    using Universal.Infrastructure;
    using Universal.Logging;
    using SharpCompress.Common;
    using SharpCompress.Writers;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Xml.Linq;

    /// <summary>
    /// Defines the class <see cref="DeviceSettingsCreator"/>.
    /// </summary>
    internal class DeviceSettingsCreator : IDeviceSettingsCreator
    {
        #region Private Constants

        /// <summary>
        /// Name of the only entry written into the exported zip archive.
        /// </summary>
        private const string DeviceSettingsFileName = "devicesettings.xml";
        private const string XmlVersion = "1.0";
        private const string XmlEncoding = "utf-8";
        /// <summary>
        /// Node in the template whose children are replaced by the collected parameter elements
        /// through SetNodeElements.
        /// </summary>
        private const string XmlParametersNodeName = "parameters";
        private const string XmlParameterNodeName = "parameter";
        private const string XmlSourceAttributeName = "source";
        private const string XmlIdAttributeName = "id";
        private const string XmlValueAttributeName = "value";
        private const string XmlDependencyParameter = "dependencyParameter";
        private const string XmlDependencyCondition = "dependencyCondition";

        #endregion Private Constants

        #region Private Static Readonly Fields

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DevicePackageIdBuilder));

        /// <summary>
        /// Every generated parameter element, and every meta-information child moved under it, is
        /// put into this namespace.
        /// </summary>
        private static readonly XNamespace SelsatiaNamespace = XmlNamespace.Configuration;

        #endregion Private Static Readonly Fields

        #region Private Readonly Fields

        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IEntityAddressingScheme entityAddressingScheme;
        /// <summary>
        /// Wraps the parsed template element in an interpreter that can replace the contents of a
        /// named node and expose the resulting XmlFile.
        /// </summary>
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;
        private readonly IFeatureService featureService;

        #endregion Private Readonly Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSettingsCreator"/> class.
        /// </summary>
        /// <param name="projectDevicePackageCollection">The package information collection.</param>
        /// <param name="devicesCollectionProvider">The device service provider.</param>
        /// <param name="entityAddressingScheme">The entity addressing scheme.</param>
        /// <param name="xmlInterpreterCreator">The xml interpreter creator.</param>
        /// <param name="featureService">The feature service.</param>
        public DeviceSettingsCreator(IProjectDevicePackageCollection projectDevicePackageCollection, IDevicesCollectionProvider devicesCollectionProvider, IEntityAddressingScheme entityAddressingScheme, Func<XElement, IXmlInterpreter> xmlInterpreterCreator, IFeatureService featureService)
        {
            this.projectDevicePackageCollection = projectDevicePackageCollection;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.entityAddressingScheme = entityAddressingScheme;
            this.xmlInterpreterCreator = xmlInterpreterCreator;
            this.featureService = featureService;
        }

        #endregion Public Constructors

        /// <summary>
        /// Returns true only when a package exists for the device's PackageId and the feature
        /// service reports DeviceSettings as available; a missing package is logged and gives
        /// false.
        /// </summary>
        public async Task<bool> CheckNecessityAsync(IPhysicalDeviceModel device)
        {
            // ReSharper disable once InconsistentlySynchronizedField
            var firmwareDevice = this.projectDevicePackageCollection[device.PackageId];

            if (firmwareDevice != null)
            {
                return await this.featureService.IsFeatureAvailable(firmwareDevice, FeatureEnum.DeviceSettings);
            }
            else
            {
                Log.Error($"Firmware for device {device.EntityName} is missing.");
            }

            return false;
        }

        /// <inheritdoc />
        public async Task<Stream> ExportAsync(IPhysicalDeviceModel device)
        {
            // When the settings cannot be built, null is returned and no archive stream is
            // created.
            if (this.TryCreateDeviceSettings(device, out var settings))
            {
                // Returned to the caller at the end, so it is not disposed here; the caller owns
                // it.
                var archiveStream = new MemoryStream();
                using (var archiveWriter = WriterFactory.Open(archiveStream, ArchiveType.Zip, CompressionType.Deflate))
                {
                    using (Stream entryStream = new MemoryStream())
                    {
                        // XDocument.ToString leaves out the declaration, so the declaration is
                        // written by hand and joined to the root with CRLF.
                        var declaration = $"{settings.Declaration}\r\n{settings.Root}";
                        // UTF8Encoding(false) writes no byte order mark, so the entry starts
                        // directly with the declaration text, which states utf-8.
                        var bytes = new UTF8Encoding(false).GetBytes(declaration);
                        await entryStream.WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
                        entryStream.Flush();
                        // Rewound so the writer copies the entry from its first byte; at the end
                        // position it would read nothing.
                        entryStream.Position = 0;

                        // The entry timestamp is the current UTC time.
                        archiveWriter.Write(DeviceSettingsFileName, entryStream, DateTime.UtcNow);
                    }
                }

                archiveStream.Flush();
                // Rewound only after the writer's using block has ended and the archive is
                // complete, so the caller reads it from the beginning.
                archiveStream.Position = 0;

                return archiveStream;
            }
            else
            {
                return null;
            }
        }

        #region Private Methods

        /// <summary>
        /// Fails if collection fails. It also fails, with an error logged, if collection succeeds
        /// but the template cannot be wrapped. An empty collected list still gives a document, with
        /// an empty parameters node.
        /// </summary>
        private bool TryCreateDeviceSettings(IPhysicalDeviceModel device, out XDocument settings)
        {
            if (this.TryCollectDeviceSettings(device, out var createdSettings))
            {
                // The template comes from embedded resource text; malformed text makes
                // XElement.Parse throw rather than return null.
                var templateNode = XElement.Parse(Resources.DeviceSettings);
                if (templateNode != null)
                {
                    var template = this.xmlInterpreterCreator(templateNode);
                    if (template != null)
                    {
                        template.SetNodeElements(XmlParametersNodeName, createdSettings);
                        // The declaration carries version 1.0 and utf-8 and leaves standalone
                        // unset (null).
                        settings = new XDocument(new XDeclaration(XmlVersion, XmlEncoding, null), template.XmlFile);
                        return true;
                    }
                }

                Log.Error("Failed to get the template for the device settings.");
            }

            settings = null;
            return false;
        }

        /// <summary>
        /// Sets settings to a new list first, so the out value is never null. Returns false when
        /// there are no sub-devices or no package, and true when no parameter map is produced.
        /// Otherwise it returns true only if every package parameter was matched. Elements added
        /// before a failure stay in the list, but the caller discards them when the result is
        /// false.
        /// </summary>
        private bool TryCollectDeviceSettings(IPhysicalDeviceModel device, out IList<XElement> settings)
        {
            settings = new List<XElement>();

            // ReSharper disable once InconsistentlySynchronizedField
            var subDevices = this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(device, null)?.ToArray();

            if (subDevices != null && subDevices.Any())
            {
                // ReSharper disable once InconsistentlySynchronizedField
                var devicePackage = this.projectDevicePackageCollection[device.PackageId];

                if (devicePackage != null)
                {
                    var userParameters = this.CollectDeviceParameter(devicePackage);
                    if (userParameters != null)
                    {
                        var allParametersCorrect = true;
                        // Walks each package sub-device in the map, even after an earlier failure,
                        // so that every mismatch is logged.
                        foreach (var packageSubDevice in userParameters.Keys)
                        {
                            // Find corresponding sub device
                            var physicalSubDevice = subDevices.SingleOrDefault(currentSubDevice => currentSubDevice.SystemType == packageSubDevice.SystemType);
                            if (physicalSubDevice != null)
                            {
                                // The source attribute value is the sub-device's URN, a colon,
                                // then its Id.Id.
                                var source = this.entityAddressingScheme.GetUrn(physicalSubDevice) + ":" + physicalSubDevice.Id.Id;
                                var packageParameters = userParameters[packageSubDevice];

                                for (var index = 0; index < packageParameters.Length; index++)
                                {
                                    var packageParameter = packageParameters[index];
                                    // The package index is text parsed as an invariant integer:
                                    // "12" gives 12, while "x" fails, skips the lookup and falls
                                    // through to the error below.
                                    if (int.TryParse(packageParameter.Index, NumberStyles.Integer, CultureInfo.InvariantCulture, out var packageParameterIndex))
                                    {
                                        // A parameter matches only when both index and id agree;
                                        // duplicates that both match make SingleOrDefault throw.
                                        var physicalParameter = physicalSubDevice.Parameters.SingleOrDefault(prm => prm.Index.Equals(packageParameterIndex) && prm.Id.Equals(packageParameter.Id));
                                        if (physicalParameter != null)
                                        {
                                            settings.Add(new XElement(SelsatiaNamespace + XmlParameterNodeName, this.CreateAttributes(source, packageParameter, physicalParameter).ToArray<XAttribute>(), this.UpdateNamespaceOfNodes(packageParameter.GdsMetaInformation).ToArray<XElement>()));
                                            // Skips the error below, which covers both an index
                                            // that does not parse and a parameter that cannot be
                                            // found.
                                            continue;
                                        }
                                    }

                                    Log.Error($"Failed to find configurable parameter with the index '{packageParameter.Index}' and id '{packageParameter.Id}'.");
                                    // The loop goes on after a failure, so the result is false but
                                    // the remaining parameters are still tried and logged.
                                    allParametersCorrect = false;
                                }
                            }
                            else
                            {
                                Log.Error($"Failed to find sub-device with the system type {device.PackageId}.");
                                allParametersCorrect = false;
                            }
                        }

                        return allParametersCorrect;
                    }

                    Log.Debug($"No device settings found in {device.PackageId}.");
                    return true;
                }

                Log.Error($"Failed to find firmware {device.PackageId}.");
                return false;
            }

            Log.Error($"The device {device.DeviceId} does not contain any sub devices.");
            return false;
        }

        /// <summary>
        /// Attributes are produced in order: source, id, an optional dependency pair, then value.
        /// Dependencies are joined with ";" in their own order. For example, parameters A and B
        /// with conditions X and Y give "A;B" and "X;Y", so matching positions line up. The Any
        /// check also protects Aggregate, which has no seed and would throw on an empty sequence.
        /// </summary>
        private IEnumerable<XAttribute> CreateAttributes(string source, IPackageParameterModelBase packageParameter, IGenericParameterModel parameter)
        {
            yield return new XAttribute(XmlSourceAttributeName, source);
            yield return new XAttribute(XmlIdAttributeName, packageParameter.Id);

            if (packageParameter.Dependencies?.Any() == true)
            {
                yield return new XAttribute(XmlDependencyParameter, packageParameter.Dependencies.Select(dependency => dependency.Parameter).Aggregate((result, add) => result + ";" + add));
                yield return new XAttribute(XmlDependencyCondition, packageParameter.Dependencies.Select(dependency => dependency.Condition).Aggregate((result, add) => result + ";" + add));
            }

            yield return new XAttribute(XmlValueAttributeName, parameter.ValueString);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateNonnullableArgs", Justification = "LINQ path")]
        private IDictionary<IPackageSubDeviceModel, IPackageParameterModelBase[]> CollectDeviceParameter(IPackageDeviceModel packageDevice)
        {
            // Maps each package sub-device to an array of its parameters flagged
            // UsedInConfiguration. A sub-device with none maps to an empty array, so nothing is
            // emitted for it. ToDictionary throws if the same sub-device appears twice.
            return packageDevice.SubDevices.ToDictionary(
                /* Key */
                subDevice => subDevice,
                /* Parameter */
                subDevice => subDevice.Parameter.Where(parameter => parameter.UsedInConfiguration).ToArray<IPackageParameterModelBase>());
        }

        /// <summary>
        /// Renames the given elements in place rather than copying them, so the package's
        /// meta-information elements themselves get the namespace; the work is lazy and runs when
        /// the XElement constructor enumerates the result.
        /// </summary>
        private IEnumerable<XElement> UpdateNamespaceOfNodes(IEnumerable<XElement> updateNodes)
        {
            foreach (var updateNode in updateNodes)
            {
                updateNode.Name = SelsatiaNamespace + updateNode.Name.LocalName;
                yield return updateNode;
            }
        }

        #endregion Private Methods
    }
}
