/*
 * Builds IPackageDeviceModel instances from device package archives, read from a file path, from
 * an already opened IFileAccess, or from a stream for a discovered online device.
 * CreateDevicePackage is the shared path: it checks the requested culture, queues nested zip
 * archives, reads the versions file and plug-in description into a PackageInformation, verifies
 * the signature and then assembles the model. Each XML section is parsed by a parser picked by the
 * major number of its versions entry, with DefaultVersions as the fallback, and the result goes to
 * a matching factory. Most of that work sits in Lazy values and delegates given to
 * PackageDeviceModel, so the XML list is loaded once and parsed only when a delegate runs. Offline
 * packages without a versions model, or with a firmware major version below 1, count as special
 * packages and get fixed, mostly empty values.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Autofac.Features.Indexed;
    using Core.Contracts;
    using Core.Contracts.Discovery;
    using Core.Contracts.Package;
    using Core.Contracts.Package.DeviceFeatures;
    using DeviceCatalog.Models;
    using SyriTro.Contracts.Mapping;
    using Interfaces;
    using Interfaces.Package;
    using Interfaces.Package.DeviceFeatures;
    using log4net;
    using Models;
    using Models.RawModels;
    using Universal;
    using Universal.Extensions;
    using Universal.Helper;
    using Universal.Interfaces.Helper;
    using Universal.Logging;

    /// <summary>
    ///     The <see cref="PackageFactory" />
    ///     is responsible for creating <see cref="IPackageDeviceModel" />s.
    /// </summary>
    /// 
    public class PackageFactory : IPackageFactory
    {
        #region Fields

        /// <summary>
        /// The sub folder containing OBVOBEX files.
        /// </summary>
        private const string ObvobexSubFolder = "OBVOBEX";

        /// <summary>
        /// The file extension.
        /// </summary>
        private const string FileExtension = ".xml";

        /// <summary>
        /// The file extension.
        /// </summary>
        private const string ArchiveExtension = ".zip";

        /// <summary>
        /// The version file path.
        /// </summary>
        private const string VersionFilePath = "versions.xml";

        /// <summary>
        /// The device plugin description file path.
        /// </summary>
        private const string DevicePlugInDescriptionFilePath = "DevicePlugInDescription.xml";

        /// <summary>
        /// The applications file path.
        /// </summary>
        private const string ApplicationsFilePath = "applications.xml";

        /// <summary>
        /// The OBVOBEX device definition file path.
        /// </summary>
        private const string ObvobexDeviceDefinitionFilePath = "device.xml";

        /// <summary>
        /// The OBVOBEX device definition per culture file path.
        /// </summary>
        private const string ObvobexDeviceDefinitionCultureFilePath = "{0}device.xml";

        /// <summary>
        /// The <see cref="ILog" />.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(PackageFactory));
        
        /// <summary>
        /// The file filter for OBVOBEX files.
        /// </summary>
        private static readonly Predicate<string> ObvobexFileFilter = entry => (entry.StartsWith("OBVOBEX/") && (entry.EndsWith(".xml") || entry.EndsWith(".zip"))) || entry == "DevicePlugInDescription.xml";

        /// <summary>
        ///  Contains a dictionary with devices.
        /// </summary>
        private static readonly Dictionary<string, SystemTypeEnum> FallbackSubDeviceSystemDictionary = new[]
        {
            new
            {
                // Each entry maps a device type string to the system type used when a parsed
                // device leaves its system type unset or Undefined. ToDictionary throws during
                // type initialisation if two entries share a DeviceType, and lookups use the
                // default case-sensitive string comparer.
                DeviceType = "GIKXIPRT01",
                SystemType = SystemTypeEnum.KNXIPRouter
            },
            new
            {
                DeviceType = "GIADEVKX01",
                SystemType = SystemTypeEnum.KNXIPRouter
            },
            new
            {
                DeviceType = "GIBDEVDC01",
                SystemType = SystemTypeEnum.Dali
            },
            new
            {
                DeviceType = "GILOMOKX01",
                SystemType = SystemTypeEnum.KNXIPRouter
            },
            new
            {
                DeviceType = "GIGSRVKX02",
                SystemType = SystemTypeEnum.KNXIPRouter
            },
            new
            {
                DeviceType = "GIALRMKXIP",
                SystemType = SystemTypeEnum.Alarm
            },
            new
            {
                DeviceType = "GIG1LXKXIP",
                SystemType = SystemTypeEnum.SyriTro
            }
        }.ToDictionary(
            entry => entry.DeviceType,
            entry => entry.SystemType);

        /// <summary>
        /// Contains default versions to a given minimal fwVersion if not available from device.
        /// </summary>
        private static readonly PackageVersionsModel DefaultVersions = new PackageVersionsModel
        {
            DevicePluginDescription = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(1, 0)
            },
            Applications = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(1, 0)
            },
            ObvobexDeviceDefinition = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(1, 0)
            },
            Definitions = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(2, 0)
            },
            DeviceDefinition = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(1, 0)
            },
            AlarmComponents = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(1, 0)
            },
            Functions = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(1, 0)
            },
            Components = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(1, 0)
            },
            Errors = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(1, 0)
            },
            DualTecMappings = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(1, 0)
            },
            CrossDeviceFeatures = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(1, 0)
            },
            ChannelMappings = new PackageVersionsModel.Entry
            {
                Type = PackageVersionTypeEnum.Major, Version = new Version(1, 0)
            }
        };

        /// <summary>
        /// Contains the <see cref="IRawVersionsParser"/>s.
        /// </summary>
        private readonly IEnumerable<IRawVersionsParser> versionsRawParsers;

        /// <summary>
        /// Contains <see cref="ICollection" /> of <see cref="IRawDevicePlugInDescriptionParser"/>.
        /// </summary>
        private readonly IIndex<int, IRawDevicePlugInDescriptionParser> devicePlugInDescriptionXmlFileParsers;

        /// <summary>
        /// Contains <see cref="ICollection" /> of <see cref="IRawApplicationsParser" />.
        /// </summary>
        private readonly IIndex<int, IRawApplicationsParser> applicationsRawParsers;

        /// <summary>
        /// Contains <see cref="ICollection" /> of <see cref="IRawObvobexDeviceDefinitionParser"/>.
        /// </summary>
        private readonly IIndex<int, IRawObvobexDeviceDefinitionParser> obvobexDeviceDefinitionRawParsers;

        /// <summary>
        /// Contains <see cref="ICollection" /> of <see cref="IRawDefinitionsParser"/>.
        /// </summary>
        private readonly IIndex<int, IRawDefinitionsParser> definitionsRawParsers;

        /// <summary>
        /// Contains <see cref="ICollection" /> of <see cref="IRawDeviceDefinitionParser"/>.
        /// </summary>
        private readonly IIndex<int, IRawDeviceDefinitionParser> deviceDefinitionsRawParsers;

        /// <summary>
        /// Contains <see cref="ICollection" /> of <see cref="IRawAlarmComponentsParser"/>.
        /// </summary>
        private readonly IIndex<int, IRawAlarmComponentsParser> alarmComponentsParsers;

        /// <summary>
        /// Contains <see cref="ICollection" /> of <see cref="IRawFunctionsParser"/>.
        /// </summary>
        private readonly IIndex<int, IRawFunctionsParser> functionsParsers;

        /// <summary>
        /// Contains <see cref="ICollection" /> of <see cref="IRawComponentsParser"/>.
        /// </summary>
        private readonly IIndex<int, IRawComponentsParser> componentsParsers;

        /// <summary>
        /// Contains <see cref="IRawErrorsParser" />.
        /// </summary>
        private readonly IIndex<int, IRawErrorsParser> errorsParsers;

        /// <summary>
        /// Contains <see cref="IRawFeatureDefinitionsParser" />.
        /// </summary>
        private readonly IIndex<int, IRawFeatureDefinitionsParser> crossDeviceFeaturesParsers;

        /// <summary>
        /// Contains <see cref="IRawChannelMappingDefinitionsParser" />.
        /// </summary>
        private readonly IIndex<int, IRawChannelMappingDefinitionsParser> channelMappingDefinitionsParser;

        /// <summary>
        /// Contains <see cref="ICollection" /> of <see cref="IRawDualTecMappingsParser" />.
        /// </summary>
        private readonly IIndex<int, IRawDualTecMappingsParser> rawDualTecMappingParser;

        /// <summary>
        /// Contains <see cref="ICollection"/> of <see cref="IRawDevicePlugInDescriptionParser"/>.
        /// </summary>
        private readonly IEnumerable<IRawDevicePlugInDescriptionParser> specialDevicePlugInDescriptionXmlFileParsers;

        /// <summary>
        /// The versions factory.
        /// </summary>
        private readonly VersionsFactory versionsFactory;

        /// <summary>
        /// The <see cref="IApplicationsFactory" />.
        /// </summary>
        private readonly IApplicationsFactory applicationsFactory;

        /// <summary>
        /// The <see cref="IDefinitionsFactory" />.
        /// </summary>
        private readonly IDefinitionsFactory definitionsFactory;

        /// <summary>
        /// The <see cref="IChannelsFactory" />.
        /// </summary>
        private readonly IChannelsFactory channelsFactory;

        /// <summary>
        /// The <see cref="IAlarmComponentsFactory" />.
        /// </summary>
        private readonly IAlarmComponentsFactory alarmComponentsFactory;

        /// <summary>
        /// The <see cref="IFunctionsFactory" />.
        /// </summary>
        private readonly IFunctionsFactory functionsFactory;

        /// <summary>
        /// The <see cref="ITagDictionary{T}"/>.
        /// </summary>
        private readonly ITagDictionary<ApplicationType> applicationTagDictionary;

        /// <summary>
        /// The <see cref="IMetaDataDevicePackageReferenceQueue"/>
        /// for adding queuing <see cref="IPackageDeviceModel.MetaDataPackages"/>.
        /// </summary>
        private readonly IMetaDataDevicePackageReferenceQueue metaDataDevicePackageReferenceQueue;

        /// <summary>
        /// The <see cref="IPackageSignatureService"/>
        /// </summary>
        private readonly IPackageSignatureService packageSignatureService;

        /// <summary>
        /// The <see cref="IComponentsFactory"/>
        /// </summary>
        private readonly IComponentsFactory componentsFactory;

        /// <summary>
        /// The <see cref="IParameterFactory"/>
        /// </summary>
        private readonly IParameterFactory parameterFactory;

        /// <summary>
        /// The <see cref="IErrorsFactory"/>
        /// </summary>
        private readonly IErrorsFactory errorsFactory;

        /// <summary>
        /// The <see cref="IFeatureDefinitionsFactory"/>
        /// </summary>
        private readonly IFeatureDefinitionsFactory crossDeviceFeaturesFactory;

        /// <summary>
        /// The <see cref="IDeviceIntreactionHintFactory"/>
        /// </summary>
        private readonly IDeviceIntreactionHintFactory deviceInteractionHintFactory;

        /// <summary>
        /// The <see cref="IPackageModuleSpecificMappingFactory"/>
        /// </summary>
        private readonly IPackageModuleSpecificMappingFactory<IPackageDualTecMapping, RawDualTecMappings> dualTecMappingFactory;
        #endregion

        #region Construction

        /// <summary>
        ///     Initializes a new instance of the
        ///     <see cref="PackageFactory" /> class.
        /// </summary>
        public PackageFactory(
            IEnumerable<IRawVersionsParser> versionsRawParsers,
            IIndex<int, IRawDevicePlugInDescriptionParser> devicePlugInDescriptionXmlFileParsers,
            IIndex<int, IRawApplicationsParser> applicationsRawParsers,
            IIndex<int, IRawObvobexDeviceDefinitionParser> obvobexDeviceDefinitionRawParsers,
            IIndex<int, IRawDefinitionsParser> definitionsRawParsers,
            IIndex<int, IRawDeviceDefinitionParser> deviceDefinitionsRawParsers,
            IIndex<int, IRawAlarmComponentsParser> alarmComponentsParsers,
            IIndex<int, IRawFunctionsParser> functionsParsers,
            IIndex<int, IRawComponentsParser> componentsParsers,
            IIndex<int, IRawErrorsParser> errorsParsers,
            IIndex<int, IRawFeatureDefinitionsParser> crossDeviceFeaturesParsers,
            IEnumerable<IRawDevicePlugInDescriptionParser> specialDevicePlugInDescriptionXmlFileParsers,
            IDefinitionsFactory definitionsFactory,
            IChannelsFactory channelsFactory,
            IAlarmComponentsFactory alarmComponentsFactory,
            IApplicationsFactory applicationsFactory,
            VersionsFactory versionsFactory,
            IFunctionsFactory functionsFactory,
            ITagDictionary<ApplicationType> applicationTagDictionary,
            IMetaDataDevicePackageReferenceQueue metaDataDevicePackageReferenceQueue,
            IPackageSignatureService packageSignatureService,
            IComponentsFactory componentsFactory,
            IParameterFactory parameterFactory,
            IErrorsFactory errorsFactory,
            IFeatureDefinitionsFactory crossDeviceFeaturesFactory,
            IDeviceIntreactionHintFactory deviceInteractionHintFactory,
            IIndex<int, IRawDualTecMappingsParser> rawDualTecMappingParser,
            IPackageModuleSpecificMappingFactory<IPackageDualTecMapping, RawDualTecMappings> dualTecMappingFactory,
            IIndex<int, IRawChannelMappingDefinitionsParser> channelMappingDefinitionsParser)
        {
            // Only stores the injected collaborators, with no null checks. Every IIndex parser
            // collection is later indexed by the Version.Major of the matching versions entry, so
            // a package declaring major 2 for a section needs a parser registered under key 2.
            this.applicationTagDictionary = applicationTagDictionary;
            this.metaDataDevicePackageReferenceQueue = metaDataDevicePackageReferenceQueue;
            this.versionsRawParsers = versionsRawParsers;
            this.devicePlugInDescriptionXmlFileParsers = devicePlugInDescriptionXmlFileParsers;
            this.applicationsRawParsers = applicationsRawParsers;
            this.obvobexDeviceDefinitionRawParsers = obvobexDeviceDefinitionRawParsers;
            this.definitionsRawParsers = definitionsRawParsers;
            this.deviceDefinitionsRawParsers = deviceDefinitionsRawParsers;
            this.alarmComponentsParsers = alarmComponentsParsers;
            this.functionsParsers = functionsParsers;
            this.componentsParsers = componentsParsers;
            this.errorsParsers = errorsParsers;
            this.crossDeviceFeaturesParsers = crossDeviceFeaturesParsers;
            this.channelMappingDefinitionsParser = channelMappingDefinitionsParser;
            this.specialDevicePlugInDescriptionXmlFileParsers = specialDevicePlugInDescriptionXmlFileParsers;
            this.definitionsFactory = definitionsFactory;
            this.applicationsFactory = applicationsFactory;
            this.versionsFactory = versionsFactory;
            this.channelsFactory = channelsFactory;
            this.alarmComponentsFactory = alarmComponentsFactory;
            this.functionsFactory = functionsFactory;
            this.packageSignatureService = packageSignatureService;
            this.componentsFactory = componentsFactory;
            this.parameterFactory = parameterFactory;
            this.errorsFactory = errorsFactory;
            this.crossDeviceFeaturesFactory = crossDeviceFeaturesFactory;
            this.deviceInteractionHintFactory = deviceInteractionHintFactory;
            this.rawDualTecMappingParser = rawDualTecMappingParser;
            this.dualTecMappingFactory = dualTecMappingFactory;
        }
        #endregion

        #region Methods

        /// <inheritdoc />
        public IPackageDeviceModel CreateDevice(string zipFilePath, CultureInfo culture = null)
        {
            // MemoryArchiveFile is built inside the try, so a missing or unreadable archive takes
            // the same error path as a failure while parsing its contents.
            try
            {
                // ObvobexFileFilter is passed as the entry filter. It accepts entries under
                // "OBVOBEX/" that end in ".xml" or ".zip", plus the root plug-in description file.
                IFileAccess zipFile = new MemoryArchiveFile(zipFilePath, ObvobexFileFilter);
                return this.CreateDevice(zipFile, culture);
            }
            catch (DeviceCatalogNotValidException)
            {
                // A DeviceCatalogNotValidException is rethrown unchanged. This includes the
                // wrapped exception the IFileAccess overload creates, so it is not wrapped a
                // second time and its Path is kept.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are always logged. What happens next depends on whether a culture
                // was requested.
                Log.Error(ex);

                // Without a culture, the failure surfaces as a DeviceCatalogNotValidException that
                // carries the archive path. With a culture, the call returns null, so a caller
                // probing one culture at a time can treat "not available" as a missing result.
                if (culture == null)
                {
                    throw new DeviceCatalogNotValidException("Failed to open DevicePackage", ex)
                          {
                              Path = zipFilePath
                          };
                }

                // Reached only when a culture was given; callers must handle a null device here.
                return null;
            }
        }

        /// <inheritdoc />
        public IPackageDeviceModel CreateDevice(IFileAccess zipFile, CultureInfo culture = null)
        {
            // The whole package build runs inside this try, including the
            // DeviceCatalogNotValidException instances thrown for bad culture, signature or
            // plug-in description. All of them are logged and handled below.
            try
            {
                // Offline path: no discovered device is passed, so the package's own plug-in
                // description supplies the identity and the signature must be valid.
                return this.CreateDevicePackage(zipFile, culture);
            }
            catch (Exception ex)
            {
                // Any exception, including one already of type DeviceCatalogNotValidException, is
                // logged before the culture decides between rethrowing and returning null.
                Log.Error(ex);

                if (culture == null)
                {
                    // Wraps the caught exception as the inner exception and records the archive's
                    // FileName as Path, so the string-path overload can rethrow it unchanged.
                    throw new DeviceCatalogNotValidException("Failed to open DevicePackage", ex)
                          {
                              Path = zipFile.FileName
                          };
                }

                // With a culture, failures are swallowed and the caller gets null.
                return null;
            }
        }

        /// <inheritdoc />
        public IPackageDeviceModel CreateOnlineDevice(Stream zipFileStream, IDiscoveredDeviceModel discoveredDevice)
        {
            // Online packages never throw to the caller: every failure is logged and becomes a
            // null result.
            try
            {
                // No entry filter is given here, so root-level files such as versions.xml and
                // device.xml stay visible. The online path reads them from the root instead of the
                // OBVOBEX folder.
                IFileAccess zipFile = new MemoryArchiveFile(zipFileStream);
                // The discovered device is what marks the package as online and supplies its
                // package id, firmware version, hardware version and model name. Without it, there
                // is no identity to build from.
                if (discoveredDevice == null)
                {
                    Log.Warn($"No valid package id given for online device package. [{zipFile.FileName}]");
                    return null;
                }

                // Culture is always null for online packages, so the culture check passes and
                // root-level device definition files are used.
                return this.CreateDevicePackage(zipFile, null, discoveredDevice);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // Returning null here also covers a package whose signature check failed, because
                // CreateDevicePackage only rejects invalid signatures for offline packages.
                return null;
            }
        }

        /// <summary>
        /// Callers pass isOnlineDevicePackage as fromDeviceDefinition. True gives the root path
        /// "versions.xml"; false gives "OBVOBEX/versions.xml".
        /// </summary>
        private static string GetVersionFilePath(bool fromDeviceDefinition)
        {
            return fromDeviceDefinition ? VersionFilePath : ObvobexSubFolder + "/" + VersionFilePath;
        }

        /// <summary>
        /// Same root-versus-folder choice as the versions path: online packages use
        /// "applications.xml" and offline ones use "OBVOBEX/applications.xml".
        /// </summary>
        private static string GetApplicationsFilePath(bool fromDeviceDefinition)
        {
            return fromDeviceDefinition ? ApplicationsFilePath : ObvobexSubFolder + "/" + ApplicationsFilePath;
        }

        /// <summary>
        /// Returns the culture-neutral device definition path, "device.xml" or
        /// "OBVOBEX/device.xml". It is only used to exclude that file from the general XML lists.
        /// </summary>
        private static string GetObvobexDeviceDefinitionFilePath(bool fromDeviceDefinition)
        {
            return fromDeviceDefinition ? ObvobexDeviceDefinitionFilePath : ObvobexSubFolder + "/" + ObvobexDeviceDefinitionFilePath;
        }

        /// <summary>
        /// Returns a format string with a {0} slot for the culture folder, for example
        /// "OBVOBEX/{0}device.xml". CreateCultureSpecificPath fills in that slot.
        /// </summary>
        private static string GetObvobexDeviceDefinitionCultureFilePath(bool fromDeviceDefinition)
        {
            return fromDeviceDefinition ? ObvobexDeviceDefinitionCultureFilePath : ObvobexSubFolder + "/" + ObvobexDeviceDefinitionCultureFilePath;
        }

        /// <summary>
        /// Fills the {0} slot with the culture name plus a slash, or with nothing when culture is
        /// null. For example, "OBVOBEX/{0}device.xml" with de-DE becomes
        /// "OBVOBEX/de-DE/device.xml", and with null it becomes "OBVOBEX/device.xml".
        /// </summary>
        private static string CreateCultureSpecificPath(string path, CultureInfo culture) => string.Format(path, culture == null ? string.Empty : culture.CompareInfo.Name + "/");

        /// <summary>
        /// The order matters. The culture check runs first, then nested archives are queued and
        /// package information is read, which also decides IsSpecialDevicePackage. The signature is
        /// checked before any models are built. Every later step branches on the special flag and
        /// on whether VersionsModel is null.
        /// </summary>
        private IPackageDeviceModel CreateDevicePackage(
            IFileAccess zipFile,
            CultureInfo culture = null,
            IDiscoveredDeviceModel discoveredDevice = null)
        {
            // Prepare and evaluate.
            if (!ValidateCulture(zipFile, culture))
            {
                // A culture was requested but no entry starts with "OBVOBEX/" plus that culture's
                // name, so the package is rejected before anything else is read.
                throw new DeviceCatalogNotValidException("DevicePackage does not contain valid culture information.", zipFile.FileName);
            }

            // A discovered device is the only thing that marks the online path. That choice
            // switches file locations from the OBVOBEX folder to the archive root.
            var isOnlineDevicePackage = discoveredDevice != null;
            // Nested zip archives are queued before the package itself is parsed, even if the
            // package is rejected later in this method.
            this.HandleZipArchives(zipFile);
            // Only builds a Lazy here; the XML documents are loaded the first time any consumer
            // reads xmlFiles.Value.
            var xmlFiles = this.CreateXmlFileList(zipFile, isOnlineDevicePackage, culture);
            // Throws for an offline package that has no plug-in description, and throws on an
            // unparsable firmware version string. Both failures end up in the callers' catch
            // blocks.
            var pckInfo = ReadDevicePackageInformation(zipFile, discoveredDevice);
            // Special packages skip the signature check entirely. The last argument tells the
            // service whether a culture was requested.
            var packageSignatureValid = pckInfo.IsSpecialDevicePackage || this.packageSignatureService.Verify(pckInfo.Id, zipFile, culture != null);
            // An online package with a failed signature is still built; only offline packages are
            // rejected.
            if (!packageSignatureValid && !isOnlineDevicePackage)
            {
                throw new DeviceCatalogNotValidException("Signature is missing or invalid.", zipFile.FileName);
            }


            // Create desktop models.
            var deviceDefinitionModel = pckInfo.IsSpecialDevicePackage
                                            ? new RawObvobexDeviceDefinitionModel()
                                            : this.ResolveObject(
                                                () => ParseObvobexDeviceDefinitionModel(
                                                    zipFile,
                                                    pckInfo.VersionsModel,
                                                    isOnlineDevicePackage,
                                                    culture),
                                                pckInfo.VersionsModel, () => new RawObvobexDeviceDefinitionModel());

            // A shared Lazy, so the merged device definitions are parsed at most once for all
            // sub-device work. EvaluateSystemType does not use it and parses them again.
            var rawDeviceDefinitionModels = new Lazy<RawDeviceDefinitionModel>(() => ReceiveRawDeviceDefinitionsModel(xmlFiles, pckInfo.VersionsModel));
            // The applications file is looked up twice: once to test for presence and once to open
            // it. A package without the file yields a null model, and so does one with no versions
            // model, because ResolveObject has no default here.
            var applicationsModel = new Lazy<IPackageApplicationsModel>(
                () => zipFile[GetApplicationsFilePath(isOnlineDevicePackage)] == null
                          ? null
                          : this.ResolveObject(
                              () => ResolveApplicationsModel(
                                  XDocument.Load(zipFile[GetApplicationsFilePath(isOnlineDevicePackage)].Open()),
                                  pckInfo.VersionsModel),
                              pckInfo.VersionsModel));

            // These six delegates fill the lazily evaluated parts of PackageDeviceModel. They are
            // chosen once here according to whether the package is special.
            Action<PackageDeviceModel> evaluateSystemType;
            Action<PackageDeviceModel> evaluateTags;
            Action<PackageDeviceModel> evaluateSubDevices;
            Action<PackageDeviceModel> evaluateDefinitions;
            Action<PackageDeviceModel> evaluateErrors;
            Action<PackageDeviceModel> evaluateCrossDeviceFeatures;
            // For non-special packages, each delegate closes over the same Lazy XML list and
            // PackageInformation, so the documents are loaded only once no matter which delegate
            // runs first.
            if (!pckInfo.IsSpecialDevicePackage)
            {
                evaluateSystemType = dev => EvaluateSystemType(dev, xmlFiles, pckInfo);
                evaluateTags = dev => EvaluateTags(dev, applicationsModel);
                evaluateSubDevices = dev => EvaluateSubDevices(dev, rawDeviceDefinitionModels, applicationsModel, xmlFiles, pckInfo);
                evaluateDefinitions = dev => EvaluateDefinitions(dev, xmlFiles, pckInfo);
                evaluateErrors = dev => EvaluateErrors(dev, xmlFiles, pckInfo);
                // Channel mappings are only needed for cross-device features, so they get their
                // own Lazy. They are parsed only if that delegate runs and the features factory
                // reads the value.
                var rawChannelMappingDefinitions = new Lazy<IRawChannelMappingDefinitions[]>(() => ResolveChannelMappings(xmlFiles, pckInfo.VersionsModel));
                evaluateCrossDeviceFeatures = dev => EvaluateCrossDeviceFeatures(dev, xmlFiles, pckInfo, rawChannelMappingDefinitions);
            }
            else
            {
                // Special packages get fixed values: KNXIPRouter as system type, empty tag and
                // sub-device arrays, and null definitions, errors and cross-device features.
                evaluateSystemType = dev => dev.SystemType = SystemTypeEnum.KNXIPRouter;
                evaluateTags = dev => dev.Tags = new string[0];
                evaluateSubDevices = dev => dev.SubDevices = new PackageSubDeviceModel[0];
                evaluateDefinitions = dev => dev.PackageDefinitions = null;
                evaluateErrors = dev => dev.Errors = null;
                evaluateCrossDeviceFeatures = dev => dev.CrossDeviceFeatures = null;
            }

            // The device definition model supplies the display values. Without one, HardwareIndex
            // becomes 1 and Name becomes Manufacturer followed by ModelName. A Type of "AB" gives
            // the LogicalNameTemplate "AB-{0}". A malformed minimum version string makes new
            // Version throw, and the callers' catch blocks handle that.
            var device = new PackageDeviceModel(
                evaluateSystemType,
                evaluateTags,
                evaluateSubDevices,
                evaluateDefinitions,
                evaluateErrors,
                evaluateCrossDeviceFeatures)
                         {
                             FilePath = pckInfo.FilePath,
                             FirmwareVersion = pckInfo.FirmwareVersion,
                             FirmwareVersionShort = pckInfo.FirmwareVersionShort,
                             HardwareVersion = pckInfo.HardwareVersion,
                             HardwareIndex = deviceDefinitionModel.MinimumHardwareIndex ?? 1,
                             PackageId = pckInfo.Id,
                             IsSpecialDevicePackage = pckInfo.IsSpecialDevicePackage,
                             Manufacturer = pckInfo.Manufacturer,
                             ModelName = pckInfo.ModelName,
                             LogicalNameTemplate =
                                 pckInfo.Type + "-{0}",
                             Name = deviceDefinitionModel.Name ?? (pckInfo.Manufacturer + pckInfo.ModelName),
                             ReleaseNotes = deviceDefinitionModel.ReleaseNote,
                             ResetRequired = pckInfo.ResetRequired,
                             Type = pckInfo.Type,
                             XmlRpcPort = pckInfo.XmlRpcPort,
                             XmlRpcUrl = pckInfo.XmlRpcUrl,
                             OrderNumber = deviceDefinitionModel.OrderNumber,
                             ObvobexConfigurationMinVersion = deviceDefinitionModel.ObvobexConfigMinVersion != null
                                                              ? new Version(deviceDefinitionModel.ObvobexConfigMinVersion)
                                                              : null,
                             GdsDeviceChannelComponentsStateVersion = pckInfo.VersionsModel?.GdsComponentsState?.Version,
                             Features = ResolveFeatures(deviceDefinitionModel),
                             DeviceInteractionHints = this.deviceInteractionHintFactory.Create(deviceDefinitionModel.DeviceInteractionHints?.ToArray())
                         };
            // Unlike the other sections, DualTec mappings are resolved eagerly and for special
            // packages as well. This forces the XML list to load, and a null versions model falls
            // back to the default major version 1.
            device.DualTecMappings = ResolveDualTecMapping(xmlFiles.Value, pckInfo.VersionsModel);

            // Finish.
            return device;
        }

        /// <summary>
        /// Each nested ".zip" entry whose path starts with "OBVOBEX" (case-insensitive) is opened
        /// in memory and handed to the meta-data package queue. A refused entry is only logged and
        /// does not stop the package from loading.
        /// </summary>
        private void HandleZipArchives(IFileAccess zipFile)
        {
            // ToArray takes a snapshot of the matching entries before any are opened.
            var zipFileEntries = zipFile.GetEntries(ze => ze.StartsWith(ObvobexSubFolder, StringComparison.OrdinalIgnoreCase) && ze.EndsWith(ArchiveExtension, StringComparison.OrdinalIgnoreCase)).ToArray();

            foreach (var zipPackage in zipFileEntries)
            {
                // The nested archive is opened straight from the entry's stream; nothing is
                // written to disk.
                var zipFileReferenceMemory = DotNet45Zip.OpenStatic(zipPackage.Open());
                // TryAdd returns false instead of throwing when the queue does not accept the
                // archive, so the caller only logs the failure.
                var queued = this.metaDataDevicePackageReferenceQueue.TryAdd(zipFileReferenceMemory);
                if (!queued)
                {
                    Log.Error($"Unable to add meta data package, {zipFileReferenceMemory.ZipFileName}, to queue.");
                }
            }
        }

        /// <summary>
        /// Picks one of three entry selections: root XML files for online packages, every OBVOBEX
        /// XML file when no culture is given, or only the culture folder's files plus the shared
        /// description file. Each one goes through TryReceiveXmlFiles, so a failed load gives an
        /// empty or partial list instead of an exception.
        /// </summary>
        private Lazy<IEnumerable<XDocument>> CreateXmlFileList(IFileAccess zipFile, bool fromDeviceDefinition, CultureInfo culture)
        {
            return fromDeviceDefinition
                       ? new Lazy<IEnumerable<XDocument>>(() => this.TryReceiveXmlFiles(() => ReceiveDeviceDefinitionXmlFiles(zipFile), zipFile.FileName))
                       : culture == null
                           ? new Lazy<IEnumerable<XDocument>>(() => this.TryReceiveXmlFiles(() => ReceiveXmlFiles(zipFile), zipFile.FileName))
                           : new Lazy<IEnumerable<XDocument>>(
                                 () => this.TryReceiveXmlFiles(() => ReceiveXmlFiles(zipFile, culture), zipFile.FileName));
        }

        /// <summary>
        /// Parses the device definitions a second time instead of using the shared Lazy. Only the
        /// first parsed device counts as the main application.
        /// </summary>
        private void EvaluateSystemType(IPackageDeviceModel packageDeviceModel, Lazy<IEnumerable<XDocument>> xmlFiles, PackageInformation pckInfo)
        {
            // An empty Devices list gives a null rawDevice, which leads to Undefined in the next
            // step.
            var rawDevice = this.ReceiveRawDeviceDefinitionsModel(xmlFiles, pckInfo.VersionsModel).Devices.FirstOrDefault();
            // The first attempt looks up the fallback table by the device's own name. Only if that
            // still yields Undefined is the package Type tried. For example, a device with an
            // Undefined system type and the name "GIBDEVDC01" resolves to Dali without consulting
            // Type.
            var mainApplicationSystemType = this.EvaluateSystemTypeFromRawModel(rawDevice, rawDevice?.Name);
            ((PackageDeviceModel) packageDeviceModel).SystemType = mainApplicationSystemType == SystemTypeEnum.Undefined
                                                                       ? this.EvaluateSystemTypeFromRawModel(rawDevice, packageDeviceModel.Type)
                                                                       : mainApplicationSystemType;
        }

        /// <summary>
        /// A null device short-circuits to Undefined, so the fallback table is never consulted
        /// without a device.
        /// </summary>
        private SystemTypeEnum EvaluateSystemTypeFromRawModel(RawDeviceDefinitionModel.Device rawSubDevice, string packageDeviceModelType)
        {
            return rawSubDevice == null
                       ? SystemTypeEnum.Undefined
                       : this.EvaluateSystemTypeWithFallback(rawSubDevice.SystemType, packageDeviceModelType);
        }

        /// <summary>
        /// The parsed system type wins unless it is null or Undefined. Only then does deviceType
        /// decide, through FallbackSubDeviceSystemDictionary, with Undefined when the type is not
        /// in the table.
        /// </summary>
        private SystemTypeEnum EvaluateSystemTypeWithFallback(SystemTypeEnum? systemType = SystemTypeEnum.Undefined, string deviceType = "")
        {
            // Both the Undefined and the no-value cases lead to the table lookup. For example,
            // (null, "GIALRMKXIP") gives Alarm, and (Dali, anything) gives Dali.
            return SystemTypeEnum.Undefined.Equals(systemType) || !systemType.HasValue
                       ? FallbackSubDeviceSystemDictionary.ContainsKey(deviceType)
                             ? FallbackSubDeviceSystemDictionary[deviceType]
                             : SystemTypeEnum.Undefined
                       : systemType.Value;
        }

        /// <summary>
        /// Forces the lazy applications model. The tag is translated through
        /// applicationTagDictionary for each application type.
        /// </summary>
        private void EvaluateTags(IPackageDeviceModel packageDeviceModel, Lazy<IPackageApplicationsModel> applicationModel)
        {
            // A missing applications model yields an empty array. Otherwise the result is a
            // deferred Select, so tag lookups happen when Tags is enumerated.
            packageDeviceModel.Tags = applicationModel.Value?.ApplicationTypes.Select(at => this.applicationTagDictionary[at]) ?? new string[0];
        }

        /// <summary>
        /// The definitions are built from every XML document the definitions parser accepts.
        /// EvaluateSubDevices later reads these definitions back from the model through
        /// PackageDefinitions.
        /// </summary>
        private void EvaluateDefinitions(IPackageDeviceModel packageDeviceModel, Lazy<IEnumerable<XDocument>> xmlFiles, PackageInformation pckInfo)
        {
            ((PackageDeviceModel) packageDeviceModel).PackageDefinitions = this.ResolveObject(
                () => ResolveDefinitions(xmlFiles.Value, pckInfo.VersionsModel),
                pckInfo.VersionsModel);
        }

        /// <summary>
        /// Errors are built from every XML document the errors parser accepts. With a null versions
        /// model, ResolveObject returns null without parsing anything.
        /// </summary>
        private void EvaluateErrors(IPackageDeviceModel packageDeviceModel, Lazy<IEnumerable<XDocument>> xmlFiles, PackageInformation pckInfo)
        {
            ((PackageDeviceModel) packageDeviceModel).Errors = this.ResolveObject(
                () => ResolveErrors(pckInfo.Id, xmlFiles.Value, pckInfo.VersionsModel),
                pckInfo.VersionsModel);
        }

        /// <summary>
        /// The channel mapping Lazy is passed through unevaluated, so the features factory decides
        /// whether the mappings get parsed.
        /// </summary>
        private void EvaluateCrossDeviceFeatures(IPackageDeviceModel packageDeviceModel, Lazy<IEnumerable<XDocument>> xmlFiles, PackageInformation pckInfo, Lazy<IRawChannelMappingDefinitions[]> rawChannelMappingDefinitions)
        {
            ((PackageDeviceModel) packageDeviceModel).CrossDeviceFeatures = this.ResolveObject(
                () => ResolveCrossDeviceFeatures(pckInfo.Id, xmlFiles.Value, pckInfo.VersionsModel, rawChannelMappingDefinitions),
                pckInfo.VersionsModel);
        }

        /// <summary>
        /// Builds every sub-device and also overwrites SystemType and Tags, so values set by the
        /// system type and tag delegates are replaced when this runs. Special packages and packages
        /// without versions get KNXIPRouter and empty collections instead.
        /// </summary>
        private void EvaluateSubDevices(IPackageDeviceModel packageDeviceModel, Lazy<RawDeviceDefinitionModel> deviceDefinitionsModel,  Lazy<IPackageApplicationsModel> applicationModel, Lazy<IEnumerable<XDocument>> xmlFiles, PackageInformation pckInfo)
        {
            // Because VersionsModel is known to be non-null inside this branch, each ResolveObject
            // call below always runs its function and never returns a default.
            if (pckInfo.VersionsModel != null && !pckInfo.IsSpecialDevicePackage)
            {
                // Reads whatever PackageDefinitions currently holds on the model; that property is
                // the one the definitions delegate fills. The definitions are passed to the
                // channels, alarm components, functions and components factories.
                var packageDefinitions = ((PackageDeviceModel) packageDeviceModel).PackageDefinitions;

                // Channels are built first because alarm components and functions both take the
                // channel dictionary. ToDictionary forces evaluation at once and throws on
                // duplicate keys.
                var channels =
                    this.ResolveObject(
                        () => ResolveChannels(pckInfo.Id, deviceDefinitionsModel.Value, packageDefinitions)
                            .ToDictionary(t => t.Key, t => t.Value), pckInfo.VersionsModel);

                // Alarm components combine the raw device definitions, the resolved channels and
                // the package definitions. The result is keyed by sub-device name.
                var alarmComponents =
                    this.ResolveObject(
                        () => ResolveAlarmComponents(
                            pckInfo.Id,
                            xmlFiles.Value,
                            pckInfo.VersionsModel,
                            deviceDefinitionsModel.Value,
                            channels,
                            packageDefinitions).ToDictionary(t => t.Key, t => t.Value),
                        pckInfo.VersionsModel);

                // Functions are resolved against the same channel dictionary, so a sub-device's
                // functions can refer to its channels.
                var functions =
                    this.ResolveObject(
                        () => ResolveFunctions(pckInfo.Id, xmlFiles.Value, pckInfo.VersionsModel, packageDefinitions, channels)
                            .ToDictionary(t => t.Key, t => t.Value), pckInfo.VersionsModel);

                // Components need only the raw device definitions and the package definitions, not
                // the channels.
                var components =
                    this.ResolveObject(
                        () => ResolveComponents(
                            pckInfo.Id,
                            xmlFiles.Value,
                            pckInfo.VersionsModel,
                            deviceDefinitionsModel.Value,
                            packageDefinitions)
                            .ToDictionary(t => t.Key, t => t.Value), pckInfo.VersionsModel);

                // The parameter dictionary is keyed by device name. Its values stay null for
                // devices without parameters until ResolveSubDevices replaces them with empty
                // arrays.
                var parameter =
                    this.ResolveObject(
                        () =>
                        ResolveParameter(deviceDefinitionsModel.Value).ToDictionary(t => t.Key, t => t.Value),
                        pckInfo.VersionsModel);

                // ToArray materialises the sub-devices once, so the system type, the tags and the
                // SubDevices property all see the same instances.
                var subDevices = this.ResolveObject(
                    () => ResolveSubDevices(
                        packageDeviceModel.Type,
                        deviceDefinitionsModel.Value,
                        applicationModel,
                        pckInfo.VersionsModel,
                        alarmComponents,
                        channels,
                        functions,
                        components,
                        parameter).ToArray(),
                    pckInfo.VersionsModel);

                // The first sub-device is treated as the main application. With no sub-devices, a
                // null system type is passed, so the package Type alone decides through the
                // fallback table.
                var mainApplication = subDevices.FirstOrDefault();
                ((PackageDeviceModel) packageDeviceModel).SystemType = this.EvaluateSystemTypeWithFallback(mainApplication?.SystemType, packageDeviceModel.Type);
                // Tags are rebuilt from every sub-device's applications, duplicates included,
                // replacing what the tag delegate set.
                packageDeviceModel.Tags = ResolveTagsFromSubDevices(subDevices);
                ((PackageDeviceModel) packageDeviceModel).SubDevices = subDevices;
            }
            else
            {
                ((PackageDeviceModel) packageDeviceModel).SystemType = SystemTypeEnum.KNXIPRouter;
                // These fixed values match the special-package delegates in CreateDevicePackage.
                packageDeviceModel.Tags = new string[0];
                ((PackageDeviceModel) packageDeviceModel).SubDevices = new PackageSubDeviceModel[0];
            }
        }


        /// <summary>
        /// Gathers identity and version data once. The offline path takes it from the plug-in
        /// description file; the online path takes it from the discovered device. The values land
        /// in PackageInformation, which every evaluation step shares.
        /// </summary>
        private PackageInformation ReadDevicePackageInformation(IFileAccess zipFile, IDiscoveredDeviceModel discoveredDevice = null)
        {
            var isOnlineDevicePackage = discoveredDevice != null;

            // ParseVersion yields null when the versions file or a matching parser is missing. The
            // result of Create decides both the special-package flag and whether ResolveObject
            // runs any parsing.
            var versionModel = this.versionsFactory.Create(ParseVersion(zipFile, isOnlineDevicePackage));

            // Online packages skip the plug-in description, so manufacturer, type and the XML-RPC
            // settings fall back to defaults or to the discovered device.
            var devicePlugInDescriptionRawModel = isOnlineDevicePackage
                                                      ? null
                                                      : ParseDevicePlugInDescriptionModel(zipFile, versionModel);

            // Concatenating two nulls gives an empty string, so an online package ends up with an
            // empty Type, not a null one.
            var type = devicePlugInDescriptionRawModel?.Manufacturer + devicePlugInDescriptionRawModel?.ModelName;
            // new Version throws on a malformed firmware string, which aborts the whole package
            // build.
            var firmwareVersion = devicePlugInDescriptionRawModel != null
                                      ? new Version(devicePlugInDescriptionRawModel.FirmwareVersion)
                                      : discoveredDevice?.FirmwareVersion;
            // The plug-in description wins over the discovered device for the hardware version.
            var hardwareVersion = devicePlugInDescriptionRawModel?.HardwareVersion ?? discoveredDevice?.HardwareVersion;
            // Only warns; the defaults applied below keep the package usable when the port or the
            // URL is missing.
            if (!isOnlineDevicePackage && (devicePlugInDescriptionRawModel?.XmlRpcPort == null ||
                                           devicePlugInDescriptionRawModel.XmlRpcUrl == null))
            {
                Log.Warn("One of the following values is missing in the device package: 'reset required', 'xml rpc port' or 'xml rpc url'. [" + zipFile.FileName + "]");
            }

            // Without a discovered package id, the id is built as type-firmware-hardware; for
            // example, type "ABX1", firmware 2.1.0 and hardware "3" give "ABX1-2.1.0-3". Only
            // offline packages can be special: those without versions, or with a firmware major
            // below 1 (0.9 qualifies, 1.0 does not). A null firmware gives false for that test.
            // The port defaults to 4433 and the URL to the relative "/xmlrpc/".
            return new PackageInformation
                   {
                       Id = discoveredDevice?.PackageId ?? $"{type}-{firmwareVersion}-{hardwareVersion}",
                       FilePath = isOnlineDevicePackage ? "online" : zipFile.FileName,
                       FirmwareVersion = firmwareVersion,
                       FirmwareVersionShort = firmwareVersion?.ToShortString(),
                       HardwareVersion = hardwareVersion,
                       IsSpecialDevicePackage = !isOnlineDevicePackage && (versionModel == null || firmwareVersion?.Major < 1),
                       Manufacturer = devicePlugInDescriptionRawModel?.Manufacturer,
                       ModelName = discoveredDevice?.ModelName ?? devicePlugInDescriptionRawModel?.ModelName,
                       ResetRequired = devicePlugInDescriptionRawModel?.ResetRequired ?? false,
                       Type = type,
                       XmlRpcPort =
                           devicePlugInDescriptionRawModel?.XmlRpcPort ?? 4433,
                       XmlRpcUrl = devicePlugInDescriptionRawModel?.XmlRpcUrl ?? new Uri("/xmlrpc/", UriKind.Relative),
                       VersionsModel = versionModel
                   };
        }

        /// <summary>
        /// Returns null, meaning no versions model, when the file is missing or no registered
        /// parser accepts the document. Callers then fall back to special or default handling.
        /// </summary>
        private RawVersionsModel ParseVersion(IFileAccess zipFile, bool isOnlineDevicePackage)
        {
            // A missing versions file is only warned about through ReceiveXmlFile; it is not an
            // error.
            var xmlFileItem = this.ReceiveXmlFile(
                zipFile,
                GetVersionFilePath(isOnlineDevicePackage),
                "No valid version file found. Proceed with special device package handling. [" +
                zipFile.FileName + "]");
            if (xmlFileItem != null)
            {
                XDocument versionDocument = XDocument.Load(xmlFileItem.Open());
                // The first parser whose CanParse accepts the document is used, so registration
                // order decides between parsers that accept the same document.
                var versionRawParser = this.versionsRawParsers.FirstOrDefault(vp => vp.CanParse(versionDocument));
                if (versionRawParser != null)
                {
                    return versionRawParser.Parse(versionDocument);
                }
                // A versions file that no parser understands is logged as an error but handled the
                // same way as a missing file.
                Log.Error(
                    "No valid version.xml parser found. Proceed with special device package handling. [" +
                    zipFile.FileName + "]");
            }

            return null;
        }

        /// <summary>
        /// Unlike the other section files, this one is mandatory: a missing plug-in description
        /// throws and rejects the package.
        /// </summary>
        private RawDevicePlugInDescriptionModel ParseDevicePlugInDescriptionModel(IFileAccess zipFile, IPackageVersionsModel versionModel = null)
        {
            var xmlFileItem = ReceiveXmlFile(zipFile,
                                             DevicePlugInDescriptionFilePath,
                                             "No device plugin description found. [" + zipFile.FileName + "]");
            if (xmlFileItem != null)
            {
                var document = XDocument.Load(xmlFileItem.Open());

                IRawDevicePlugInDescriptionParser parser;
                // Without a versions model, the parser is the first special parser that accepts
                // the document, and First throws if none does. With a versions model, it is looked
                // up by major version, defaulting to 1.
                if (versionModel == null)
                {
                    // This branch applies to the packages that ReadDevicePackageInformation will
                    // mark as special because their versions model is null.
                    parser = this.specialDevicePlugInDescriptionXmlFileParsers.First(psr => psr.CanParse(document));
                }
                else
                {
                    // A versions model that lacks this entry falls back to the default major 1,
                    // not to a special parser.
                    var version = versionModel.DevicePluginDescription ?? DefaultVersions.DevicePluginDescription;
                    parser = this.devicePlugInDescriptionXmlFileParsers[version.Version.Major];
                }

                return parser.Parse(document);
            }

            throw new DeviceCatalogNotValidException("Device Package is not valid. [" + zipFile.FileName + "]");
        }

        /// <summary>
        /// Only called through ResolveObject, which guarantees a non-null versionModel here. It
        /// reads the culture-specific device file, and a missing file gives an empty model instead
        /// of an error.
        /// </summary>
        private RawObvobexDeviceDefinitionModel ParseObvobexDeviceDefinitionModel(IFileAccess zipFile, IPackageVersionsModel versionModel, bool fromDeviceDefinition, CultureInfo culture = null)
        {
            // The parser index is the major version from the package, or 1 by default.
            var modeVersion = versionModel.ObvobexDeviceDefinition ?? DefaultVersions.ObvobexDeviceDefinition;
            // With culture null, the path collapses to the neutral "device.xml" or
            // "OBVOBEX/device.xml"; with de-DE offline, it becomes "OBVOBEX/de-DE/device.xml".
            var path = CreateCultureSpecificPath(GetObvobexDeviceDefinitionCultureFilePath(fromDeviceDefinition), culture);
            var xmlFileItem = zipFile[path];

            // An empty model leaves every feature disabled, the hardware index at 1 and the name
            // at its manufacturer-plus-model fallback.
            return xmlFileItem == null
                       ? new RawObvobexDeviceDefinitionModel()
                       : this.obvobexDeviceDefinitionRawParsers[modeVersion.Version.Major].Parse(
                             XDocument.Load(xmlFileItem.Open()));
        }

        /// <summary>
        /// The applications XML is parsed with the parser for its major version (default 1), and
        /// the raw result is converted by the applications factory.
        /// </summary>
        private IPackageApplicationsModel ResolveApplicationsModel(XDocument xmlFile, IPackageVersionsModel versionModel)
        {
            var modeVersion = versionModel.Applications ?? DefaultVersions.Applications;
            return this.applicationsFactory.Create(
                this.applicationsRawParsers[modeVersion.Version.Major].Parse(xmlFile));
        }

        /// <summary>
        /// Copies the documents into a list so that later enumerations do not reload them. On
        /// failure, it logs at info level and returns whatever was loaded before the exception.
        /// With a deferred source that may be a partial list; with an eager source it is empty.
        /// </summary>
        private IEnumerable<XDocument> TryReceiveXmlFiles(Func<IEnumerable<XDocument>> getFiles, string fileName)
        {
            IList<XDocument> xmlFiles = new List<XDocument>();
            try
            {
                // For the deferred selections, each XDocument.Load runs during the foreach below,
                // so a broken entry stops the loop at that point.
                var files = getFiles.Invoke();
                foreach (var file in files)
                {
                    xmlFiles.Add(file);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the caller continues with fewer or no
                // documents.
                Log.InfoFormat("Unable to load xml file {0} cause of {1}", fileName, ex.Message);
            }

            // Never null; at worst an empty list, which every parser filter handles as "nothing to
            // parse".
            return xmlFiles;
        }

        /// <summary>
        /// Online selection: every ".xml" entry except the root versions, applications and neutral
        /// device files. Names are not limited to the root, and each document loads only when
        /// enumerated.
        /// </summary>
        private IEnumerable<XDocument> ReceiveDeviceDefinitionXmlFiles(IFileAccess zipFile) => zipFile.GetEntries(
            ze => ze.EndsWith(FileExtension, StringComparison.OrdinalIgnoreCase) &&
                  !ze.Equals(GetVersionFilePath(true), StringComparison.OrdinalIgnoreCase) &&
                  !ze.Equals(GetApplicationsFilePath(true), StringComparison.OrdinalIgnoreCase) &&
                  !ze.Equals(GetObvobexDeviceDefinitionFilePath(true)) &&
                  !ze.Equals(CreateCultureSpecificPath(GetObvobexDeviceDefinitionCultureFilePath(true), null)))
            .Select(ze => XDocument.Load(ze.Open()));

        /// <summary>
        /// Offline selection without a culture: every ".xml" entry under OBVOBEX, including files
        /// in culture subfolders, except OBVOBEX/versions.xml, OBVOBEX/applications.xml and
        /// OBVOBEX/device.xml.
        /// </summary>
        private IEnumerable<XDocument> ReceiveXmlFiles(IFileAccess zipFile) => zipFile.GetEntries(
            ze => ze.StartsWith(ObvobexSubFolder, StringComparison.OrdinalIgnoreCase) &&
                  ze.EndsWith(FileExtension, StringComparison.OrdinalIgnoreCase) &&
                  !ze.Equals(GetVersionFilePath(false), StringComparison.OrdinalIgnoreCase) &&
                  !ze.Equals(GetApplicationsFilePath(false), StringComparison.OrdinalIgnoreCase) &&
                  !ze.Equals(GetObvobexDeviceDefinitionFilePath(false)) &&
                  !ze.Equals(DevicePlugInDescriptionFilePath) &&
                  !ze.Equals(CreateCultureSpecificPath(GetObvobexDeviceDefinitionCultureFilePath(false), null)))
            .Select(ze => XDocument.Load(ze.Open()));

        /// <summary>
        /// Offline selection for one culture: entries under OBVOBEX that contain "/de-DE/" (for
        /// de-DE) and end in ".xml", except that culture's device.xml. Because &amp;&amp; binds
        /// tighter than ||, OBVOBEX/ObvobexDescription.xml is added on its own, regardless of the
        /// other conditions. ToList loads all documents inside this call.
        /// </summary>
        private IEnumerable<XDocument> ReceiveXmlFiles(IFileAccess zipFile, CultureInfo culture) => zipFile
            .GetEntries(ze => ze.StartsWith(ObvobexSubFolder, System.StringComparison.OrdinalIgnoreCase) &&
                              ze.Contains("/" + culture.CompareInfo.Name + "/") &&
                              ze.EndsWith(FileExtension, System.StringComparison.OrdinalIgnoreCase) &&
                              !ze.Equals(GetVersionFilePath(false), System.StringComparison.OrdinalIgnoreCase) &&
                              !ze.Equals(GetApplicationsFilePath(false), System.StringComparison.OrdinalIgnoreCase) &&
                              !ze.Equals(DevicePlugInDescriptionFilePath) &&
                              !ze.Equals(
                                  CreateCultureSpecificPath(GetObvobexDeviceDefinitionCultureFilePath(false), culture)) ||
                              ze.Equals("OBVOBEX/ObvobexDescription.xml"))
            .Select(ze => XDocument.Load(ze.Open())).ToList();

        /// <summary>
        /// Every document the definitions parser accepts is parsed and passed to the definitions
        /// factory.
        /// </summary>
        private PackageDefinitionsModel ResolveDefinitions(IEnumerable<XDocument> xmlFiles, IPackageVersionsModel versionModel)
        {
            // Definitions default to major version 2, unlike the other sections, which default to
            // 1.
            var modeVersion = versionModel.Definitions ?? DefaultVersions.Definitions;
            var definitionsRawParser = this.definitionsRawParsers[modeVersion.Version.Major];
            // Where and Select are deferred, so the parsing happens when the definitions factory
            // enumerates the sequence.
            var rawDefinitionModels = xmlFiles.Where(definitionsRawParser.CanParse).Select(definitionsRawParser.Parse);

            return this.definitionsFactory.Create(rawDefinitionModels);
        }

        /// <summary>
        /// A thin wrapper around the channels factory. The pairs are keyed by sub-device name, and
        /// the caller turns them into a dictionary.
        /// </summary>
        private IEnumerable<KeyValuePair<string, IEnumerable<IPackageChannelModel>>>
            ResolveChannels(string packageId, RawDeviceDefinitionModel deviceDefinitionModel, PackageDefinitionsModel packageDefinitions)
        {
            return this.channelsFactory.Create(packageId, deviceDefinitionModel, packageDefinitions);
        }

        /// <summary>
        /// Merges every accepted device definition document into one model, because packages can
        /// ship delta files. A null versions model falls back to the default major version 1.
        /// </summary>
        private RawDeviceDefinitionModel ReceiveRawDeviceDefinitionsModel(Lazy<IEnumerable<XDocument>> xmlFiles, IPackageVersionsModel versionModel)
        {
            // The parser for this major version is looked up once per use in the loop header
            // below; both lookups use the same key.
            var modeVersion = versionModel?.DeviceDefinition ?? DefaultVersions.DeviceDefinition;
            var rawDeviceDefinitionModel = new RawDeviceDefinitionModel();

            // New device versions can also contain delta xml files with only changed information.
            // Hence iterating over all available device definitions files.
            foreach (var deviceDefinitionsRawModel in
                xmlFiles.Value.Where(deviceDefinitionsRawParsers[modeVersion.Version.Major].CanParse).Select(
                    deviceDefinitionsRawParsers[modeVersion.Version.Major].Parse))
            {
                // For the scalar fields, the last document that provides a value wins; nulls keep
                // the earlier value. For example, a first file named "X" followed by a delta with
                // no name leaves Name as "X".
                rawDeviceDefinitionModel.Name = deviceDefinitionsRawModel.Name ?? rawDeviceDefinitionModel.Name;
                rawDeviceDefinitionModel.Version = deviceDefinitionsRawModel.Version ?? rawDeviceDefinitionModel.Version;
                rawDeviceDefinitionModel.ObvobexHint = deviceDefinitionsRawModel.ObvobexHint ?? rawDeviceDefinitionModel.ObvobexHint;
                rawDeviceDefinitionModel.Description = deviceDefinitionsRawModel.Description ?? rawDeviceDefinitionModel.Description;

                // Devices, channels and data points are appended in document order, never
                // replaced, so a device listed in two files appears twice.
                var devices = rawDeviceDefinitionModel.Devices?.ToList() ?? new List<RawDeviceDefinitionModel.Device>();
                deviceDefinitionsRawModel.Devices.ForEach(devices.Add);
                rawDeviceDefinitionModel.Devices = devices;

                var channels = rawDeviceDefinitionModel.Channels?.ToList() ?? new List<RawDeviceDefinitionModel.Channel>();
                deviceDefinitionsRawModel.Channels.ForEach(channels.Add);
                rawDeviceDefinitionModel.Channels = channels;

                var dataPoints = rawDeviceDefinitionModel.DataPoints?.ToList() ?? new List<RawDeviceDefinitionModel.DataPoint>();
                deviceDefinitionsRawModel.DataPoints.ForEach(dataPoints.Add);
                rawDeviceDefinitionModel.DataPoints = dataPoints;
            }

            return rawDeviceDefinitionModel;
        }

        /// <summary>
        /// Alarm components use the parser for their major version (default 1). Channels and
        /// definitions are passed through so the factory can link each component to them.
        /// </summary>
        private IEnumerable<KeyValuePair<string, IEnumerable<IPackageAlarmComponentModel>>> ResolveAlarmComponents(
            string packageId,
            IEnumerable<XDocument> xmlFiles,
            IPackageVersionsModel versionModel,
            RawDeviceDefinitionModel rawDeviceModel,
            IDictionary<string, IEnumerable<IPackageChannelModel>> channels,
            PackageDefinitionsModel packageDefinitions)
        {
            // This also runs inside ResolveObject, so versionModel is non-null here.
            var modeVersion = versionModel.AlarmComponents ?? DefaultVersions.AlarmComponents;
            var alarmComponentsParser = this.alarmComponentsParsers[modeVersion.Version.Major];
            var alarmComponentsModels = xmlFiles.Where(alarmComponentsParser.CanParse).Select(alarmComponentsParser.Parse);

            return this.alarmComponentsFactory
                       .Create(packageId, rawDeviceModel, alarmComponentsModels,
                               channels, packageDefinitions);
        }

        /// <summary>
        /// Functions use the parser for their major version (default 1). The factory receives the
        /// resolved channel dictionary together with the definitions.
        /// </summary>
        private IEnumerable<KeyValuePair<string, IEnumerable<IPackageFunctionModel>>>
            ResolveFunctions(string packageId, IEnumerable<XDocument> xmlFiles, IPackageVersionsModel versionModel, PackageDefinitionsModel definitions, IDictionary<string, IEnumerable<IPackageChannelModel>> deviceChannels)
        {
            var modeVersion = versionModel.Functions ?? DefaultVersions.Functions;
            var functionsParser = this.functionsParsers[modeVersion.Version.Major];
            var functionModels = xmlFiles.Where(functionsParser.CanParse).Select(functionsParser.Parse);

            return this.functionsFactory.Create(packageId, functionModels, definitions, deviceChannels);
        }

        /// <summary>
        /// Components use the parser for their major version (default 1). The factory receives the
        /// raw device model instead of resolved channels.
        /// </summary>
        private IEnumerable<KeyValuePair<string, IEnumerable<IPackageComponentModel>>>
            ResolveComponents(string packageId, IEnumerable<XDocument> xmlFiles, IPackageVersionsModel versionModel, RawDeviceDefinitionModel rawDeviceModel, PackageDefinitionsModel definitions)
        {
            var modeVersion = versionModel.Components ?? DefaultVersions.Components;
            var componentsParser = this.componentsParsers[modeVersion.Version.Major];
            var componentModels = xmlFiles.Where(componentsParser.CanParse).Select(componentsParser.Parse);

            return this.componentsFactory.Create(packageId, componentModels, rawDeviceModel, definitions);
        }

        /// <summary>
        /// Tolerates a null versions model by falling back to the default major version 1. This
        /// matters because CreateDevicePackage calls it directly, even for special packages.
        /// </summary>
        private IEnumerable<IPackageModuleSpecificMapping> ResolveDualTecMapping(IEnumerable<XDocument> xmlFiles, IPackageVersionsModel versionModel)
        {
            var modeVersion = versionModel?.DualTecMappings ?? DefaultVersions.DualTecMappings;
            var majorVersion = modeVersion.Version.Major;
            var rawDualTecMappingParser = this.rawDualTecMappingParser[majorVersion];
            // Unlike the other resolvers, this one materialises the document list and the parsed
            // mappings before calling the factory.
            var rawDualTecMappings = xmlFiles.ToArray().Where(rawDualTecMappingParser.CanParse).Select(rawDualTecMappingParser.Parse).ToArray();

            return this.dualTecMappingFactory.Create(rawDualTecMappings);
        }

        /// <summary>
        /// An iterator, so it only runs when the caller's ToDictionary enumerates it. Each device
        /// yields its name and a deferred projection of its parameters, or null when it has none.
        /// Duplicate device names make the caller's ToDictionary throw.
        /// </summary>
        private IEnumerable<KeyValuePair<string, IEnumerable<IPackageParameterModelBase>>>
            ResolveParameter(
            RawDeviceDefinitionModel deviceDefinitionModel)
        {
            foreach (var rawDevice in deviceDefinitionModel.Devices)
            {
                var name = rawDevice.Name;
               
                // The parameter factory is invoked lazily, for each parameter as the sequence is
                // read.
                yield return
                    new KeyValuePair<string, IEnumerable<IPackageParameterModelBase>>(
                        name,
                        rawDevice.Parameters?.Select(pa => this.parameterFactory.Create(pa)));
            }

        }

        /// <summary>
        /// Error types use the parser for their major version (default 1) and are combined by the
        /// errors factory under the package id.
        /// </summary>
        private IPackageErrorTypesModel ResolveErrors(string packageId, IEnumerable<XDocument> xmlFiles, IPackageVersionsModel versionModel)
        {
            var modeVersion = versionModel.Errors ?? DefaultVersions.Errors;
            var errorsParser = this.errorsParsers[modeVersion.Version.Major];
            var errorsModels = xmlFiles.Where(errorsParser.CanParse).Select(errorsParser.Parse);

            return this.errorsFactory.Create(packageId, errorsModels);
        }

        /// <summary>
        /// Cross-device feature definitions are parsed eagerly. The channel mapping definitions
        /// stay lazy until the features factory asks for them.
        /// </summary>
        private IPackageFeatureDefinitions ResolveCrossDeviceFeatures(string packageId, IEnumerable<XDocument> xmlFiles, IPackageVersionsModel versionModel, Lazy<IRawChannelMappingDefinitions[]> rawChannelMappingDefinitions)
        {
            var modeVersion = versionModel.CrossDeviceFeatures ?? DefaultVersions.CrossDeviceFeatures;
            var featuresParser = this.crossDeviceFeaturesParsers[modeVersion.Version.Major];
            // ToArray parses every matching document before the factory runs.
            var featuresModels = xmlFiles.Where(featuresParser.CanParse).Select(featuresParser.Parse).ToArray();

            return this.crossDeviceFeaturesFactory.Create(packageId, rawChannelMappingDefinitions, featuresModels);
        }

        /// <summary>
        /// Uses the parser for the channel mappings' major version (default 1). If the lookup
        /// returns null, the result is an empty array.
        /// </summary>
        private IRawChannelMappingDefinitions[] ResolveChannelMappings(Lazy<IEnumerable<XDocument>> xmlFiles, IPackageVersionsModel versionModel)
        {
            var modeVersion = versionModel.ChannelMappings ?? DefaultVersions.ChannelMappings;
            var channelMappingsParser = this.channelMappingDefinitionsParser[modeVersion.Version.Major];
            // Parsing forces the shared XML list if it has not been loaded yet.
            return channelMappingsParser == null
                       ? new IRawChannelMappingDefinitions[0]
                       : xmlFiles.Value.Where(channelMappingsParser.CanParse).Select(channelMappingsParser.Parse).ToArray();
        }

        /// <summary>
        /// Builds one PackageSubDeviceModel per raw device, in definition order. Each sub-device
        /// collects the entries stored under its own name in every resolved collection, and any
        /// collection without a matching name gives an empty array.
        /// </summary>
        private IEnumerable<PackageSubDeviceModel> ResolveSubDevices(
            string packageDeviceModelType,
            RawDeviceDefinitionModel deviceDefinitionModel,
            Lazy<IPackageApplicationsModel> applicationsModel,
            IPackageVersionsModel versionsModel,
            IEnumerable<KeyValuePair<string, IEnumerable<IPackageAlarmComponentModel>>> alarmComponents,
            IEnumerable<KeyValuePair<string, IEnumerable<IPackageChannelModel>>> channels,
            IEnumerable<KeyValuePair<string, IEnumerable<IPackageFunctionModel>>> functions,
            IEnumerable<KeyValuePair<string, IEnumerable<IPackageComponentModel>>> components,
            IDictionary<string, IEnumerable<IPackageParameterModelBase>> parameter)
        {
            // Copies each input into a dictionary. Duplicate names throw here, but the lookups
            // below still use a linear FirstOrDefault on the key.
            var alarmComponentsDictionary =
                alarmComponents.ToDictionary(t => t.Key, t => t.Value);
            var channelsDictionary = channels.ToDictionary(t => t.Key, t => t.Value);
            var functionsDictionary = functions.ToDictionary(t => t.Key, t => t.Value);
            var componentsDictionary = components.ToDictionary(t => t.Key, t => t.Value);
            var parameterDictionary = parameter.ToDictionary(t => t.Key, t => t.Value);

            IList<PackageSubDeviceModel> subDeviceModels = new List<PackageSubDeviceModel>();
            // Devices with the same name receive the same per-name collections.
            foreach (var subDevice in deviceDefinitionModel.Devices)
            {
                // FirstOrDefault on a KeyValuePair returns a pair with a null Value when no key
                // matches, and ?? turns that into an empty array.
                var subDeviceAlarmComponents =
                    alarmComponentsDictionary.FirstOrDefault(sd => sd.Key == subDevice.Name).Value ??
                    new PackageAlarmComponentModel[0];
                var subDeviceChannels = channelsDictionary.FirstOrDefault(sd => sd.Key == subDevice.Name).Value ??
                                        new PackageChannelModel[0];
                var subDeviceFunctions = functionsDictionary.FirstOrDefault(sd => sd.Key == subDevice.Name).Value ??
                                         new PackageFunctionModel[0];
                var subDeviceComponents = componentsDictionary.FirstOrDefault(sd => sd.Key == subDevice.Name).Value ??
                                          new PackageComponentModel[0];
                var parameterModels = parameterDictionary.FirstOrDefault(sd => sd.Key == subDevice.Name).Value ??
                                      new IPackageParameterModelBase[0];
                // Only the raw device's alarm component entries whose TypeUrn matches a resolved
                // component are kept, each mapped to the first resolved component with that
                // TypeUrn, in the raw order. The logical name follows the same "name-{0}" template
                // as the device.
                var subDeviceModel = new PackageSubDeviceModel
                {
                    Name = subDevice.Name,
                    LogicalNameTemplate = subDevice.Name + "-{0}",
                    SystemType = EvaluateSystemTypeWithFallback(subDevice.SystemType, packageDeviceModelType),
                    Versions = versionsModel,
                    AlarmComponents = subDevice.AlarmComponents
                                               .Where(
                                                   cmp =>
                                                   subDeviceAlarmComponents.Any(dcp => dcp.TypeUrn == cmp.TypeUrn))
                                               .Select(
                                                   cmp => subDeviceAlarmComponents.First(
                                                             dcp => dcp.TypeUrn == cmp.TypeUrn)),
                    Channels = subDeviceChannels,
                    Functions = subDeviceFunctions,
                    Components = subDeviceComponents
                };
                // The lazy applications model is handed over unevaluated, so the applications file
                // is only parsed when something reads the applications.
                subDeviceModel.SetAplications(applicationsModel);
                // The dictionary is keyed by parameter Id, and a duplicate Id within one
                // sub-device throws.
                subDeviceModel.ParameterDictionary = parameterModels.ToDictionary(
                    param => param.Id,
                    param => param);

                subDeviceModels.Add(
                    subDeviceModel);
            }

            return subDeviceModels;
        }

        /// <summary>
        /// Flattens the application tags of every sub-device, duplicates included. A sub-device
        /// without applications contributes nothing.
        /// </summary>
        private IEnumerable<string> ResolveTagsFromSubDevices(IEnumerable<IPackageSubDeviceModel> subDeviceModels) =>
            subDeviceModels.SelectMany(
                sdm => sdm.Applications?.ApplicationTypes.Select(at => this.applicationTagDictionary[at]) ?? new string[0]);

        /// <summary>
        /// Returns null for a missing entry and logs the given message as a warning; each caller
        /// decides how to fall back.
        /// </summary>
        private IFileAccessItem ReceiveXmlFile(IFileAccess zipFile, string filePath, string message)
        {
            var xmlFileItem = zipFile[filePath];

            // If items has not been found, a fallback structure has to be used.
            if (xmlFileItem == null)
            {
                Log.WarnFormat(message);
            }

            return xmlFileItem;
        }

        /// <summary>
        /// Runs the parser function only when a versions model exists. Otherwise it returns the
        /// optional default, or null, so no versions-dependent parsing runs without versions.
        /// </summary>
        private T ResolveObject<T>(Func<T> function, IPackageVersionsModel versionsModel, Func<T> createDefault = null)
            where T : class
        {
            // This guard is why the resolvers called through here can dereference versionModel
            // without checking it.
            if (versionsModel == null)
            {
                return createDefault?.Invoke();
            }

            return function.Invoke();
        }

        /// <summary>
        /// A null culture always passes. Otherwise at least one entry must start with "OBVOBEX/"
        /// followed by the culture's CompareInfo.Name, compared case-sensitively.
        /// </summary>
        private bool ValidateCulture(IFileAccess zipFile, CultureInfo culture) => culture == null ||
                                                                                  zipFile.GetEntries(
                                                                                      ze =>
                                                                                      ze.StartsWith(
                                                                                          "OBVOBEX/" +
                                                                                          culture.CompareInfo.Name))
                                                                                         .Any();

        /// <summary>
        /// A feature is enabled only when Available is true and Secure is not true. For example,
        /// (true, null) is enabled while (true, true), (false, anything) and a missing feature are
        /// not. The raw value is passed along either way.
        /// </summary>
        private IPackageFeatureModel ConvertFeature(RawObvobexDeviceDefinitionModel.Feature rawFeature) =>
            new PackageFeatureModel(rawFeature?.Available == true && rawFeature.Secure != true, rawFeature?.Value);

        /// <summary>
        /// Each listed FeatureEnum always gets an entry, even when the device definition is null or
        /// lacks that feature, so lookups by these keys never miss.
        /// </summary>
        private IDictionary<FeatureEnum, IPackageFeatureModel> ResolveFeatures(RawObvobexDeviceDefinitionModel deviceDefinition) => 
            new Dictionary<FeatureEnum, IPackageFeatureModel>
            {
                { FeatureEnum.ProjectDataHost, ConvertFeature(deviceDefinition?.ProjectDataHost) },
                { FeatureEnum.ProjectDataReset, ConvertFeature(deviceDefinition?.ProjectDataReset) },
                { FeatureEnum.ProjectSafe, ConvertFeature(deviceDefinition?.ProjectSafe) },
                { FeatureEnum.ConfigurationReset, ConvertFeature(deviceDefinition?.ConfigurationReset) },
                { FeatureEnum.FactoryReset, ConvertFeature(deviceDefinition?.FactoryReset) },
                { FeatureEnum.KnxDataPointsCanPersistValue, ConvertFeature(deviceDefinition?.KnxDataPointsCanPersistValue) },
                { FeatureEnum.VarDataPointsCanPersistValue, ConvertFeature(deviceDefinition?.VarDataPointsCanPersistValue) },
                { FeatureEnum.DeviceIntercomIsSupported, ConvertFeature(deviceDefinition?.DeviceIntercomIsSupported) },
                { FeatureEnum.ReadForeignBusConfiguration, ConvertFeature(deviceDefinition?.ReadForeignBusConfiguration) },
                { FeatureEnum.VisuForAll, ConvertFeature(deviceDefinition?.VisuForAll) },
                { FeatureEnum.HideAppDataReset,ConvertFeature(deviceDefinition?.HideAppDataReset) },
                { FeatureEnum.AppDataResetOnDownload,ConvertFeature(deviceDefinition?.AppDataResetOnDownload) },
                { FeatureEnum.DeviceDataPointKnxIntegration,ConvertFeature(deviceDefinition?.DeviceDataPointKnxIntegration) },
                { FeatureEnum.SetDateTimeOnCommissioning, ConvertFeature(deviceDefinition?.SetDateTimeOnCommissioning) },
                { FeatureEnum.AlarmGsmModuleSupport, ConvertFeature(deviceDefinition?.AlarmGsmModuleSupport) },
                { FeatureEnum.LicenseSupport, ConvertFeature(deviceDefinition?.LicenseSupport) },
                { FeatureEnum.SkipDownloadProject, ConvertFeature(deviceDefinition?.SkipDownloadProject) },
                { FeatureEnum.DownloadDeviceSettings, ConvertFeature(deviceDefinition?.DownloadDeviceSettings) },
                { FeatureEnum.NoVisuHost, ConvertFeature(deviceDefinition?.NoVisuHost) },
                { FeatureEnum.RandomTimerSupport, ConvertFeature(deviceDefinition?.RandomTimerSupport) },
                { FeatureEnum.LicensableFunctionsQuantitySupport, ConvertFeature(deviceDefinition?.LicensableFunctionsQuantitySupport) },
                { FeatureEnum.LicensableDatapointsQuantitySupport, ConvertFeature(deviceDefinition?.LicensableDatapointsQuantitySupport) },
                { FeatureEnum.ProfileTemperatureSupport, ConvertFeature(deviceDefinition?.ProfileTemperatureSupport) },
                { FeatureEnum.SyriTro, ConvertFeature(deviceDefinition?.SyriTro) },
                { FeatureEnum.SyriTroOnly, ConvertFeature(deviceDefinition?.SyriTroOnly) },
                { FeatureEnum.MergeAfterCommissioning, ConvertFeature(deviceDefinition?.MergeAfterCommissioning) },
                { FeatureEnum.AutoBackupAfterCommissioning, ConvertFeature(deviceDefinition?.AutoBackupAfterCommissioning) },
                { FeatureEnum.SkipNeedlessMerge, ConvertFeature(deviceDefinition?.SkipNeedlessMerge) },
                { FeatureEnum.FeatureMaster, ConvertFeature(deviceDefinition?.FeatureMaster) },
                { FeatureEnum.UsageStatisticsForwarding, ConvertFeature(deviceDefinition?.UsageStatisticsForwarding) },
            };

        /// <summary>
        /// Carries the identity and version data read once per package. All evaluation delegates
        /// share it, and PackageDeviceModel copies its properties.
        /// </summary>
        private class PackageInformation
        {
            internal string FilePath { get; set; }

            internal Version FirmwareVersion { get; set; }

            internal string FirmwareVersionShort { get; set; }

            internal string HardwareVersion { get; set; }

            internal string Id { get; set; }

            internal bool IsSpecialDevicePackage { get; set; }

            internal string Manufacturer { get; set; }

            internal string ModelName { get; set; }

            internal bool ResetRequired { get; set; }

            internal string Type { get; set; }

            /// <summary>
            /// Always has a value, because ReadDevicePackageInformation substitutes 4433 when the
            /// plug-in description gives none.
            /// </summary>
            internal int XmlRpcPort { get; set; }

            internal Uri XmlRpcUrl { get; set; }

            internal IPackageVersionsModel VersionsModel { get; set; }
        }

        #endregion
    }
}
