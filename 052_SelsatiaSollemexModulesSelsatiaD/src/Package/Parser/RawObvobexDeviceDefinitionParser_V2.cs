/*
 * Reads the top-level device definition from an XML document into a
 * RawObvobexDeviceDefinitionModel. Parse locates the obvobexDeviceDefinition element once and
 * fills each property through a small static helper. Plain values come from a named child's Value
 * attribute, and numbers are parsed with the invariant culture. Features are looked up first in
 * the features/feature[name] list, then in a same-named child element with capitalised attributes.
 * Interaction hints become a lazily evaluated sequence over that same element. Every name used
 * comes from XmlConstant.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser;

using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

public class RawObvobexDeviceDefinitionParser_V2 : RawParserBase, IRawObvobexDeviceDefinitionParser
{
    /// <summary>
    /// Uses the same test as the V1 parser: true when the element appears at any depth. CanParse
    /// alone therefore does not tell the two versions apart.
    /// </summary>
    public bool CanParse(XDocument document) => document.Descendants(XmlConstant.ObvobexDefinition).Any();

    public RawObvobexDeviceDefinitionModel Parse(XDocument document)
    {
        var result = new RawObvobexDeviceDefinitionModel();

        // Fetched once and passed to every helper below, so all values are read relative to this
        // element.
        var obvobexDeviceDefinitionElement = ReceiveSubElement(document, XmlConstant.ObvobexDefinition);
        // Name, description, release notes and order number each come from the Value attribute of
        // a same-named child, falling back to a lower-case value attribute.
        result.Name = GetAttributeValueFromElement(obvobexDeviceDefinitionElement, XmlConstant.Name, XmlConstant.Value);
        result.Description = GetAttributeValueFromElement(obvobexDeviceDefinitionElement, XmlConstant.Description, XmlConstant.Value);
        // Unlike V1, release notes come from a single Value attribute on releaseNotes, spelled
        // with a capital N; no en-GB localized entry is selected.
        result.ReleaseNote = GetAttributeValueFromElement(obvobexDeviceDefinitionElement, XmlConstant.ReleaseNotes, XmlConstant.Value);
        result.OrderNumber = GetAttributeValueFromElement(obvobexDeviceDefinitionElement, XmlConstant.OrderNumber, XmlConstant.Value);
        // Yields null when the attribute is missing or not a whole number. For example, Value="3"
        // gives 3 but Value="3a" gives null.
        result.MinimumHardwareIndex = GetIntegerAttributeValueFromElement(obvobexDeviceDefinitionElement, XmlConstant.MinimumHardwareIndex, XmlConstant.Value);
        // The fallback lower-cases the whole attribute name, so MinVersion falls back to
        // minversion, not minVersion.
        result.ObvobexConfigMinVersion = GetAttributeValueFromElement(obvobexDeviceDefinitionElement, XmlConstant.ObvobexConfiguration, XmlConstant.MinVersion);
        // Each GetFeature call fetches the features element again and scans its feature entries
        // from the start.
        result.ProjectDataHost = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.ProjectDataHost);
        result.ProjectDataReset = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.ProjectDataReset);
        result.ProjectSafe = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.ProjectSafe);
        result.FactoryReset = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.FactoryReset);
        result.ConfigurationReset = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.ConfigurationReset);
        result.KnxDataPointsCanPersistValue = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.KnxDataPointsCanPersistValue);
        result.VarDataPointsCanPersistValue = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.VarDataPointsCanPersistValue);
        result.DeviceIntercomIsSupported = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.DeviceIntercomIsSupported);
        result.ReadForeignBusConfiguration = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.ReadForeignBusConfiguration);
        result.VisuForAll = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.VisuForAll);
        result.HideAppDataReset = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.HideAppDataReset);
        result.AppDataResetOnDownload = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.AppDataResetOnDownload);
        // Interaction hints are not a feature entry. The property receives a deferred sequence
        // that reads the XML only when enumerated.
        result.DeviceInteractionHints = GetInteractionHints(obvobexDeviceDefinitionElement);
        result.DeviceDataPointKnxIntegration = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.DeviceDataPointKnxIntegration);
        result.SetDateTimeOnCommissioning = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.SetDateTimeOnCommissioning);
        result.AlarmGsmModuleSupport = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.AlarmGsmModuleSupport);
        result.LicenseSupport = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.LicenseSupport);
        result.SkipDownloadProject = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.SkipDownloadProject);
        result.DownloadDeviceSettings = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.DownloadDeviceSettings);
        result.NoVisuHost = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.NoVisuHost);
        result.RandomTimerSupport = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.RandomTimerSupport);
        result.LicensableFunctionsQuantitySupport = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.LicensableFunctionsQuantitySupport);
        result.LicensableDatapointsQuantitySupport = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.LicensableDatapointsQuantitySupport);
        result.ProfileTemperatureSupport = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.ProfileTemperatureSupport);
        result.SyriTro = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.SyriTro);
        result.SyriTroOnly = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.SyriTroOnly);
        result.AutoBackupAfterCommissioning = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.AutoBackupAfterCommissioning);
        result.MergeAfterCommissioning = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.MergeAfterCommissioning);
        result.SkipNeedlessMerge = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.SkipNeedlessMerge);
        result.FeatureMaster = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.FeatureMaster);
        result.UsageStatisticsForwarding = GetFeature(obvobexDeviceDefinitionElement, XmlConstant.UsageStatisticsForwarding);

        return result;
    }

    /// <summary>
    /// Tries the attribute name as given, then its ToLower form. The parameterless ToLower uses the
    /// current culture.
    /// </summary>
    private static string GetAttributeValueFromElement(XElement obvobexDeviceDefinitionElement, string elementName, string attributeName)
    {
        var element = ReceiveSubElement(obvobexDeviceDefinitionElement, elementName);

        return ReceiveStringAttribute(element, attributeName)
            ?? ReceiveStringAttribute(element, attributeName.ToLower());
    }

    private static int? GetIntegerAttributeValueFromElement(XElement obvobexDeviceDefinitionElement, string elementName, string attributeName)
    {
        var element = ReceiveSubElement(obvobexDeviceDefinitionElement, elementName);
        // TryParse returns false for null, empty, overflowing or non-integer text, and all of
        // these end as null. NumberStyles.Integer still accepts surrounding whitespace and a
        // leading sign, so " -2 " gives -2.
        var isIntegerAttributeValueAvailable = int.TryParse(
            ReceiveStringAttribute(element, attributeName) ?? ReceiveStringAttribute(element, attributeName.ToLower()),
            NumberStyles.Integer,
            CultureInfo.InvariantCulture,
            out var integerAttributeValue);

        return isIntegerAttributeValueAvailable ? integerAttributeValue : null;
    }

    /// <summary>
    /// Resolves one named feature from either of two layouts. One is a feature entry under features
    /// with lower-case available, secure and value attributes. Failing that, it reads a child
    /// element named after the feature with capitalised Available and Secure attributes.
    /// </summary>
    private static RawObvobexDeviceDefinitionModel.Feature GetFeature(XElement obvobexDeviceDefinitionElement, string elementName)
    {
        var features = ReceiveSubElement(obvobexDeviceDefinitionElement, XmlConstant.Features);
        // The name comparison is ordinal and case-sensitive, and with FirstOrDefault the first
        // duplicate entry wins. An entry without a name attribute never matches, because the
        // null-conditional yields null.
        var referencedFeatureElement = features
            .Elements(XmlConstant.Feature)
            .FirstOrDefault(e => e.Attribute(XmlConstant.Name)?.Value == elementName);

        if (referencedFeatureElement is not null)
        {
            return new()
            {
                Available = ReceiveBoolAttribute(referencedFeatureElement, XmlConstant.Available),
                Secure = ReceiveBoolAttribute(referencedFeatureElement, XmlConstant.Secure),
                Value = ReceiveStringAttribute(referencedFeatureElement, XmlConstant.Value),
            };
        }

        // This layout carries no value attribute, so Value stays at its default on this path.
        var element = ReceiveSubElement(obvobexDeviceDefinitionElement, elementName);

        return new()
        {
            Available = ReceiveBoolAttribute(element, XmlConstant.OldAvailable),
            Secure = ReceiveBoolAttribute(element, XmlConstant.OldSecure),
        };
    }

    /// <summary>
    /// Because this is an iterator, nothing runs until the sequence is enumerated. Each enumeration
    /// walks the XML again and creates new hint objects.
    /// </summary>
    private static IEnumerable<RawObvobexDeviceDefinitionModel.DeviceInteractionHint> GetInteractionHints(XElement obvobexDeviceDefinitionElement)
    {
        // Element returns null when deviceInteractionHints is absent, and the null-conditional
        // then skips Elements, leaving null.
        var deviceInteractionHintElements = obvobexDeviceDefinitionElement
            .Element(XmlConstant.DeviceInteractionHints)
            ?.Elements(XmlConstant.DeviceInteractionHint);

        // The empty collection expression turns a missing container into zero hints instead of a
        // null-reference failure.
        foreach (var deviceInteractionElement in deviceInteractionHintElements ?? [])
        {
            yield return GetInteractionHint(deviceInteractionElement);
        }
    }

    /// <summary>
    /// Value is the element's concatenated text, including text inside any child elements. Name,
    /// available and title come from attributes.
    /// </summary>
    private static RawObvobexDeviceDefinitionModel.DeviceInteractionHint GetInteractionHint(XElement deviceInteractionElement) =>
        new()
        {
            Name = ReceiveStringAttribute(deviceInteractionElement, XmlConstant.Name),
            Available = ReceiveBoolAttribute(deviceInteractionElement, XmlConstant.Available),
            Title = ReceiveStringAttribute(deviceInteractionElement, XmlConstant.Title),
            Value = deviceInteractionElement.Value,
        };

    /// <summary>
    /// Holds the element and attribute names this parser uses. The Old entries are the capitalised
    /// attribute names read from a feature's own child element. Names such as
    /// AutoBackupAfterCommissioning or deviceDataPointKNXIntegration must match the XML exactly,
    /// because XName comparison is case-sensitive.
    /// </summary>
    private struct XmlConstant
    {
        internal static string ObvobexDefinition = "obvobexDeviceDefinition";
        internal static string Name = "name";
        internal static string Description = "description";
        internal static string ReleaseNotes = "releaseNotes";
        internal static string OrderNumber = "orderNumber";
        internal static string MinimumHardwareIndex = "minimumHardwareIndex";
        internal static string ObvobexConfiguration = "obvobexConfiguration";
        internal static string ProjectDataHost = "projectDataHost";
        internal static string ProjectDataReset = "projectDataReset";
        internal static string ProjectSafe = "projectSafe";
        internal static string FactoryReset = "factoryReset";
        internal static string ConfigurationReset = "configurationReset";
        internal static string Features = "features";
        internal static string Feature = "feature";
        internal static string Value = "Value";
        internal static string MinVersion = "MinVersion";
        internal static string OldAvailable = "Available";
        internal static string Available = "available";
        internal static string OldSecure = "Secure";
        internal static string Secure = "secure";
        internal static string KnxDataPointsCanPersistValue = "knxDataPointsCanPersistValue";
        internal static string VarDataPointsCanPersistValue = "varDataPointsCanPersistValue";
        internal static string DeviceIntercomIsSupported = "deviceIntercomIsSupported";
        internal static string ReadForeignBusConfiguration = "readForeignBusConfiguration";
        internal static string VisuForAll = "visuForAll";
        internal static string HideAppDataReset = "hideAppDataReset";
        internal static string AppDataResetOnDownload = "appDataResetOnDownload";
        internal static string DeviceInteractionHints = "deviceInteractionHints";
        internal static string DeviceInteractionHint = "deviceInteractionHint";
        internal static string Title = "title";
        internal static string DeviceDataPointKnxIntegration = "deviceDataPointKNXIntegration";
        internal static string SetDateTimeOnCommissioning = "setDateTimeOnCommissioning";
        internal static string AlarmGsmModuleSupport = "alarmGsmModuleSupport";
        internal static string LicenseSupport = "licenseSupport";
        internal static string SkipDownloadProject = "skipDownloadProject";
        internal static string DownloadDeviceSettings = "downloadDeviceSettings";
        internal static string NoVisuHost = "noVisuHost";
        internal static string RandomTimerSupport = "randomTimerSupport";
        internal static string LicensableFunctionsQuantitySupport = "licensableFunctionsQuantitySupport";
        internal static string LicensableDatapointsQuantitySupport = "licensableDatapointsQuantitySupport";
        internal static string ProfileTemperatureSupport = "profileTemperatureSupport";
        internal static string SyriTro = "syriTro";
        internal static string SyriTroOnly = "syriTroOnly";
        internal static string FeatureMaster = "featureMaster";
        internal static string AutoBackupAfterCommissioning = "AutoBackupAfterCommissioning";
        internal static string SkipNeedlessMerge = "SkipNeedlessMerge";
        internal static string MergeAfterCommissioning = "MergeAfterCommissioning";
        internal static string Version = "Version";
        internal static string UsageStatisticsForwarding = "UsageStatisticsForwarding";
    }
}
