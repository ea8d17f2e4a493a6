/*
 * Turns a version-1 feature-definitions XML document into raw model objects. CanParse checks the
 * root element's name and its version attribute. Parse walks the device element down through
 * provided features, their channels and datapoints, and through supported features, building an
 * array at each level. Slot definitions are handed to an injected slots parser. Absent list
 * containers become empty arrays rather than null. Apart from that slots parser the class keeps no
 * state, so calls do not depend on each other.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml.Linq;
  using Autofac.Features.Indexed;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.DeviceFeatures;

  public class RawFeatureDefinitionsParser_V1 : RawParserBase, IRawFeatureDefinitionsParser {
    private readonly IRawDefinitionSlotsParser definitionSlotsParser;

    /// <summary>
    /// The keyed index is read once here, so every parse uses the slots parser registered under key
    /// 1.
    /// </summary>
    public RawFeatureDefinitionsParser_V1(IIndex<int, IRawDefinitionSlotsParser> definitionSlotsParsers) => this.definitionSlotsParser = definitionSlotsParsers[1];

    /// <summary>
    /// The root is matched by local name, so any XML namespace on it is ignored. The version must
    /// pass Version.TryParse, which needs at least a major and a minor part. For example, "1.2" is
    /// accepted, while "1" fails parsing and "2.0" fails the major check.
    /// </summary>
    public bool CanParse(XDocument document) => document.Root?.Name.LocalName.Equals(XmlNode.FeatureDefinitions) == true
                                                && document.Root.Attribute(XmlAttibute.Version) is { } versionAttribute
                                                && Version.TryParse(versionAttribute.Value, out var version) && version.Major == 1;

    public IRawFeatureDefinitions? Parse(XDocument document) {
      // Parse does not repeat the version check from CanParse. The element is searched for
      // anywhere in the document with no namespace. None found gives null, and SingleOrDefault
      // throws if two or more exist.
      if (document.Descendants(XmlNode.FeatureDefinitions).SingleOrDefault() is not { } rootElement) return null;

      return new RawFeatureDefinitions {
                                         DeviceFeatures    = this.ParseDeviceFeatures(rootElement.Element(XmlNode.Device)),
                                         ComponentsFeatures = this.ParseComponentsFeatures(rootElement.Element(XmlNode.ComponentsFeatures))?.ToArray() ?? Array.Empty<IRawComponentFeatures>()
                                       };
    }

    /// <summary>
    /// SlotDefinitions stays null when the slots parser reports it cannot handle this device
    /// element. In every other case its result is used as returned.
    /// </summary>
    private IRawDeviceFeatures ParseDeviceFeatures(XElement deviceElement)
      => new RawDeviceFeatures {
                                 ProvidedFeatures = this.ParseProvidedFeatures(deviceElement.Element(XmlNode.ProvidedFeatures))?.ToArray() ?? Array.Empty<IRawProvidedFeature>(),
                                 SupportedFeatures = this.ParseSupportedFeatures(deviceElement.Element(XmlNode.SupportedFeatures))?.ToArray() ?? Array.Empty<IRawSupportedFeature>(),
                                 SlotDefinitions   = this.definitionSlotsParser.CanParse(deviceElement)
                                                       ? this.definitionSlotsParser.Parse(deviceElement)
                                                       : null
                               };

    private IEnumerable<IRawProvidedFeature>? ParseProvidedFeatures(XElement? providedFeaturesElement) {
      // When the providedFeatures element is absent, the loop runs over an empty array, so the
      // caller's ToArray yields an empty array instead of null. The child list is copied to an
      // array before the first yield.
      foreach (var providedFeatureElement in providedFeaturesElement?.Elements(XmlNode.ProvidedFeature).ToArray() ?? Array.Empty<XElement>())
        if (this.ParseProvidedFeature(providedFeatureElement) is { } providedFeature)
          yield return providedFeature;
    }

    /// <summary>
    /// Both attributes are optional: a missing typeUrn leaves TypeUrn null, and missing channels
    /// give an empty array.
    /// </summary>
    private IRawProvidedFeature? ParseProvidedFeature(XElement providedFeatureElement)
      => new RawProvidesFeature { TypeUrn          = providedFeatureElement.Attribute(XmlAttibute.TypeUrn)?.Value,
                                  FeaturedChannels = this.ParseChannels(providedFeatureElement.Element(XmlNode.Channels))?.ToArray() ?? Array.Empty<IRawFeaturedChannel>() };

    private IEnumerable<IRawFeaturedChannel>? ParseChannels(XElement? channelsElement) {
      foreach (var channelElement in channelsElement?.Elements(XmlNode.Channel).ToArray() ?? Array.Empty<XElement>())
        if (this.ParseChannel(channelElement) is { } channel)
          yield return channel;
    }

    /// <summary>
    /// Count is read through the base-class helper, while every other attribute is copied as its
    /// raw string or null when absent.
    /// </summary>
    private IRawFeaturedChannel? ParseChannel(XElement channelElement)
      => new RawFeaturedChannel { Count             = ReceiveIntegerAttribute(channelElement, XmlAttibute.Count),
                                  Id                = channelElement.Attribute(XmlAttibute.Id)?.Value,
                                  Name              = channelElement.Attribute(XmlAttibute.Name)?.Value,
                                  TypeUrn           = channelElement.Attribute(XmlAttibute.TypeUrn)?.Value,
                                  DisplayNameRule   = channelElement.Attribute(XmlAttibute.DisplayNameRule)?.Value,
                                  IconProviderRule  = channelElement.Attribute(XmlAttibute.IconProviderRule)?.Value,
                                  Datapoints        = this.ParseDatapoints(channelElement.Element(XmlNode.Datapoints))?.ToArray() ?? Array.Empty<IRawFeaturedChannelDatapoint>() };

    private IEnumerable<IRawFeaturedChannelDatapoint>? ParseDatapoints(XElement? datapointsElement) {
      // XML names are case-sensitive, so both the "datapoint" and "dataPoint" spellings are
      // collected. All elements of the first spelling come before those of the second. For
      // example, children in the order datapoint, dataPoint, datapoint come out as datapoint,
      // datapoint, dataPoint.
      foreach (var datapointElement in datapointsElement?.Elements(XmlNode.Datapoint).Concat(datapointsElement.Elements("dataPoint")).ToArray() ?? Array.Empty<XElement>())
        if (this.ParseDatapoint(datapointElement) is { } deviceFeaturedChannelDatapoint)
          yield return deviceFeaturedChannelDatapoint;
    }

    private IRawFeaturedChannelDatapoint? ParseDatapoint(XElement datapointElement)
      => new RawFeaturedChannelDatapoint { SourceName = datapointElement.Attribute(XmlAttibute.SourceName)?.Value,
                                           TargetName = datapointElement.Attribute(XmlAttibute.TargetName)?.Value };

    private IEnumerable<IRawSupportedFeature>? ParseSupportedFeatures(XElement? supportedFeaturesElement) {
      foreach (var supportedFeatureElement in supportedFeaturesElement?.Elements(XmlNode.SupportedFeature).ToArray() ?? Array.Empty<XElement>())
        if (this.ParseSupportedFeature(supportedFeatureElement) is { } deviceSupportedFeature)
          yield return deviceSupportedFeature;
    }

    /// <summary>
    /// Supported features reuse the same datapoint parsing as channels, so both element spellings
    /// apply here too.
    /// </summary>
    private IRawSupportedFeature? ParseSupportedFeature(XElement supportedFeatureElement)
      => new RawSupportedFeature { TypeUrn        = supportedFeatureElement.Attribute(XmlAttibute.TypeUrn)?.Value,
                                   MappingTypeUrn = supportedFeatureElement.Attribute(XmlAttibute.MappingTypeUrn)?.Value,
                                   Datapoints     = this.ParseDatapoints(supportedFeatureElement.Element(XmlNode.Datapoints))?.ToArray()
                                                    ?? Array.Empty<IRawFeaturedChannelDatapoint>() };

    /// <summary>
    /// Each component element found under componentsFeatures produces one entry, in document order.
    /// </summary>
    private IEnumerable<IRawComponentFeatures>? ParseComponentsFeatures(XElement? componentsElement) {
      foreach (var componentElement in componentsElement?.Elements(XmlNode.Component).ToArray() ?? Array.Empty<XElement>())
        if (this.ParseComponentFeatures(componentElement) is { } componentFeatures)
          yield return componentFeatures;
    }

    private IRawComponentFeatures? ParseComponentFeatures(XElement componentElement) {
      // The caller passes only elements taken from Elements, so this branch guards direct calls.
      if (componentElement is null) return null;
      return new RawComponentFeatures {
                                      };
    }

    /// <summary>
    /// ProvidedFeature and SupportedFeature share the name "feature". The two are told apart only
    /// by their parent element, providedFeatures or supportedFeatures.
    /// </summary>
    private struct XmlNode {
      public const String FeatureDefinitions = "featureDefinitions";
      public const String Device = "device";
      public const String ProvidedFeatures = "providedFeatures";
      public const String ProvidedFeature = "feature";
      public const String Channels = "channels";
      public const String Channel = "channel";
      public const String Datapoints = "datapoints";
      public const String Datapoint = "datapoint";
      public const String SupportedFeatures = "supportedFeatures";
      public const String SupportedFeature = "feature";
      public const String ComponentsFeatures = "componentsFeatures";
      public const String Component = "component";
    }

    /// <summary>
    /// Attribute names are matched exactly and without a namespace, so a change in case makes an
    /// attribute read as missing.
    /// </summary>
    private struct XmlAttibute {
      public const String Version = "version";
      public const String Count = "count";
      public const String Id = "id";
      public const String Name = "name";
      public const String TypeUrn = "typeUrn";
      public const String DisplayNameRule = "displayNameRule";
      public const String IconProviderRule = "iconProviderRule";
      public const String SourceName = "sourceName";
      public const String TargetName = "targetName";
      public const String MappingTypeUrn = "mappingTypeUrn";
    }
  }
}
