/*
 * Turns a JSON project export into a project model. CreateModel reads the whole stream into a
 * JToken and hands it to the configuration parser registered under key 1. It then converts the
 * settings, the typed element tree (locations and lines) and the devices into the project creation
 * models. Problems found along the way are collected in one ResultDetails as errors, warnings or
 * information, and which of these exist decides whether the result is Success, PartialSuccess or
 * Failed. Typed elements are converted before devices because a sub component that its device
 * package marks as an extension may borrow a location reference from its parent component. The
 * instance field hasAtLeastOneComponentWithExtension is set while components are converted and is
 * read both after each device and when the project is assembled.
 */
namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Json
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Text.RegularExpressions;
  using Autofac.Features.Indexed;
  using Selsatia.Sollemex.Core.Contracts.Buildings;
  using Selsatia.Sollemex.Core.Contracts.DevicePackage;
  using Selsatia.Sollemex.Core.Contracts.Package;
  using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
  using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
  using Selsatia.Sollemex.Core.Contracts.User;
  using Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Parser;
  using Selsatia.Sollemex.Core.Project.ProjectCreation.Models;
  using Selsatia.Sollemex.Resources;
  using Selsatia.Sollemex.Universal.Types;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using Channel = Selsatia.Sollemex.Core.Project.ProjectCreation.Models.Channel;
  using ChannelRef = Selsatia.Sollemex.Core.Project.ProjectCreation.Models.ChannelRef;
  using Component = Selsatia.Sollemex.Core.Project.ProjectCreation.Models.Component;
  using Device = Selsatia.Sollemex.Core.Project.ProjectCreation.Models.Device;
  using Parameter = Selsatia.Sollemex.Core.Project.ProjectCreation.Models.Parameter;
  using Project = Selsatia.Sollemex.Core.Project.ProjectCreation.Models.Project;
  using TypedElement = Selsatia.Sollemex.Core.Project.ProjectCreation.Models.TypedElement;

  /// <summary>
  /// JsonFactory is a factory class to convert a json file to a full project with all logical parts.
  /// </summary>
  public class JsonFactory : IJsonFactory
  {
    /// <summary>
    /// Becomes true once a converted component's package definition has an extension sub component.
    /// It is only ever set to true in this class, and it feeds both the per-device hierarchy note
    /// and ProjectMayHaveValidationProblems.
    /// </summary>
    private bool hasAtLeastOneComponentWithExtension = false;
    /// <summary>
    /// Fallbacks for a typed element that comes without a type or sub type; DefaultUiType is also
    /// the fallback used by ConvertSubTypeToUiType.
    /// </summary>
    private const TypedElementTypeEnum DefaultTypedElementType = TypedElementTypeEnum.Room;
    private const TypedElementSubTypeEnum DefaultTypedElementSubType = TypedElementSubTypeEnum.Locations;
    private const UiTypeEnum DefaultUiType = UiTypeEnum.UiRoomTypeDefault;

    /// <summary>
    /// Captures the run of digits at the end of a text, for example "12" in "Room12"; the match is
    /// empty when the text does not end in a digit.
    /// </summary>
    private static readonly Regex NumericEnding = new Regex(@"\d+$");

    private readonly IRoomToIconIdConverter iconIdConverter;
    /// <summary>
    /// Parsers keyed by an integer; CreateModel only ever takes the one under key 1.
    /// </summary>
    private readonly IIndex<int, IConfigurationParser> projectParsers;
    /// <summary>
    /// Local device package definitions, used to learn whether a component or sub component type is
    /// of the Extension kind.
    /// </summary>
    private readonly ILocalDevicePackageCollection localDevicePackageCollection;

    /// <summary>
    /// Maps a location sub type to the UI type shown for it. A sub type missing from this table
    /// gets DefaultUiType plus a warning in ConvertSubTypeToUiType.
    /// </summary>
    private static readonly IDictionary<TypedElementSubTypeEnum, UiTypeEnum> UiTypeSpecification = new Dictionary<TypedElementSubTypeEnum, UiTypeEnum>
                                                                                                       {
                                                                                                         { TypedElementSubTypeEnum.Building, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.Floor, UiTypeEnum.UiRoomTypeFloor },
                                                                                                         { TypedElementSubTypeEnum.FloorBasement, UiTypeEnum.UiRoomTypeFloorBasement },
                                                                                                         { TypedElementSubTypeEnum.FloorGround, UiTypeEnum.UiRoomTypeFloorGround },
                                                                                                         { TypedElementSubTypeEnum.FloorMezzanine, UiTypeEnum.UiRoomTypeFloorMezzanine },
                                                                                                         { TypedElementSubTypeEnum.FloorPenthouse, UiTypeEnum.UiRoomTypeFloorPenthouse },
                                                                                                         { TypedElementSubTypeEnum.FloorTopmost, UiTypeEnum.UiRoomTypeFloorTopmost },
                                                                                                         { TypedElementSubTypeEnum.Locations, UiTypeEnum.UiRoomTypeDefault },
                                                                                                         { TypedElementSubTypeEnum.LocationsExterior, UiTypeEnum.UiRoomTypeOutside },
                                                                                                         { TypedElementSubTypeEnum.RoomBedRoom, UiTypeEnum.UiRoomTypeBedroom },
                                                                                                         { TypedElementSubTypeEnum.DcsLine, UiTypeEnum.UiFunctionalGroup },
                                                                                                         { TypedElementSubTypeEnum.SingleFunction, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.SimpleGroup, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.ComplexGroup, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.Drawer, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.Shaft, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.RoomHome, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.StairsLocation, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.FloorLocation, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.RoomLocation, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.BarricadePane, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.LocationsPC, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.Room, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.Corridor, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.Garage, UiTypeEnum.UiRoomTypeSeparator },
                                                                                                         { TypedElementSubTypeEnum.Garden, UiTypeEnum.UiRoomTypeSeparator }
                                                                                                       };

    /// <summary>
    /// Initializes a new instance of the <see cref="JsonFactory"/> class.
    /// </summary>
    /// <param name="projectParsers">The project parsers.</param>
    /// <param name="iconIdConverter">The icon id converter.</param>
    /// <param name="localDevicePackageCollection">The local device package collection.</param>
    public JsonFactory(IIndex<int, IConfigurationParser> projectParsers, IRoomToIconIdConverter iconIdConverter, ILocalDevicePackageCollection localDevicePackageCollection)
    {
      this.projectParsers = projectParsers;
      this.localDevicePackageCollection = localDevicePackageCollection;
      this.iconIdConverter = iconIdConverter;
    }

    /// <summary>
    /// Creates the model.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <returns>
    /// The IResult.
    /// </returns>
    public IConversionResult CreateModel(Stream stream)
    {
      // Any exception, such as malformed JSON from VerifyContent or a parser failure, becomes a
      // Failed result that carries only the exception message, with no details or content.
      try
      {
        var details = new ResultDetails();
        var content = this.VerifyContent(stream);
        // The parser under key 1 maps the raw JToken onto the configuration model that the Convert
        // methods walk.
        var parser = this.projectParsers[1];
        var configuration = parser.Parse(content);
        // Conversion fills details as it goes, and the errors and warnings it records decide the
        // outcome below.
        var project = this.ConvertProject(details, configuration);

        // No errors and no warnings give Success, warnings alone give PartialSuccess, and any
        // error gives Failed. In each of these cases the converted project is still returned as
        // content, so a Failed result from here can carry a partial project.
        return !details.Errors.Any() && !details.Warnings.Any()
                 ? new ConversionResult { Result = ConversionResultEnum.Success, Header = "The conversion was successfully performed.", Message = details.Information.Any() ? "See the details for more information." : "No additional information available.", Details = details, Content = new[] { project } }
                 : new ConversionResult { Result = details.Errors.Any() ? ConversionResultEnum.Failed : ConversionResultEnum.PartialSuccess, Header = details.Errors.Any() ? "The conversion ended with errors and warnings." : "The conversion ended with warnings.", Message = "See the details for more information.", Details = details, Content = new[] { project } };
      }
      catch (Exception exception)
      {
        return new ConversionResult
                 {
                   Result = ConversionResultEnum.Failed, Header = "The conversion failed.", Message = exception.Message
                 };
      }
    }

    /// <summary>
    /// Validates the content of the file and returns it as a simple json object.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <returns>
    /// The <see cref="JToken" />.
    /// </returns>
    private JToken VerifyContent(Stream stream)
    {
      JToken data;
      using (var reader = new StreamReader(stream))
      {
        // Rewinds before reading, so the stream must support seeking. Disposing the reader at the
        // end of the block also closes the stream.
        stream.Position = 0;
        // Reads the whole text at once; malformed JSON throws here and is reported by the catch in
        // CreateModel.
        data = JToken.Parse(reader.ReadToEnd());
      }

      return data;
    }

    /// <summary>
    /// Converts the content of the Json file into a valid isf project.
    /// </summary>
    /// <param name="details">The details.</param>
    /// <param name="configuration">The configuration.</param>
    /// <returns>The IProject.</returns>
    private IProject ConvertProject(IResultDetails details, Models.IConfiguration configuration)
    {
      // Missing sections are recorded, but conversion goes on: settings then become null, and
      // missing typed elements or devices are treated as empty lists.
      if (configuration.Settings == null)
      {
        details.AddError("There is no setting in the configuration.");
      }

      if (configuration.TypedElements == null)
      {
        details.AddError("There are no typed elements in the configuration.");
      }

      if (configuration.Devices == null)
      {
        details.AddWarn("There are no devices in the configuration.");
      }

      var settings = this.ConvertSettings(details, configuration.Settings);
      // Typed elements are materialized first because device conversion searches them to complete
      // sub component location references.
      var typedElements = this.ConvertTypedElements(details, configuration.TypedElements ?? new Models.ITypedElement[] { }).ToArray();
      // ToArray forces the lazy device conversion now; this is what sets
      // hasAtLeastOneComponentWithExtension before the project initializer reads it.
      var devices = this.ConvertDevices(details, typedElements, configuration.Devices ?? new Models.IDevice[] { }).ToArray();

      var project = new Project
                      {
                        Settings = settings, TypedElements = typedElements, Devices = devices, ProjectMayHaveValidationProblems = this.hasAtLeastOneComponentWithExtension
                      };

      // Mismatch warnings are built only when the configuration lists offline or unsupported
      // components. They are read against the finished project, so DCS line names come from the
      // converted typed elements.
      if (configuration.OfflineComponents?.Any() == true || configuration.UnsupportedComponents?.Any() == true)
      {
        // Each mismatch becomes a warning tagged ComponentMismatchInfo, so these alone are enough
        // to turn a clean conversion into PartialSuccess.
        foreach (var warnMessage in this.ConvertComponentMismatches(configuration, project))
        {
          details.AddWarn(warnMessage, ResultDetailTypeEnum.ComponentMismatchInfo);
        }
      }

      return project;
    }

    /// <summary>
    /// Converts the devices into a valid format.
    /// </summary>
    /// <param name="details">The details.</param>
    /// <param name="typedElements">The typed elements.</param>
    /// <param name="devices">The devices.</param>
    /// <returns>The devices.</returns>
    private IEnumerable<IDevice> ConvertDevices(IResultDetails details, ITypedElement[] typedElements, IEnumerable<Models.IDevice> devices)
    {
      foreach (var device in devices)
      {
        // A device without an id is dropped along with all its components, so none of their
        // warnings are produced.
        if (device.Id == null)
        {
          details.AddWarn($"The device {device.PackageId ?? "unknown"} does not have a id and is ignored.");
          continue;
        }

        // Components are converted inside the initializer, before the yield, so the flag check
        // that follows already sees this device's components.
        yield return new Device { Id = device.Id.Value, PackageId = device.PackageId, RefIds = device.RefIds, Components = this.ConvertComponents(details, device.PackageId, typedElements, device.Components).ToArray() };

        // Runs when the caller asks for the next device. Once the flag is set, this device and
        // every later one add the same hierarchy note, so the note can appear more than once.
        if (this.hasAtLeastOneComponentWithExtension)
        {
          details.AddWarn(Resources.JsonImportComponentHierarchyProblemNote, ResultDetailTypeEnum.ComponentHierarchyInfo);
        }
      }
    }

    /// <summary>
    /// Converts the components into a valid format.
    /// </summary>
    /// <param name="details">The details.</param>
    /// <param name="devicePackageId">The device package identifier.</param>
    /// <param name="typedElements">The typed elements.</param>
    /// <param name="components">The components.</param>
    /// <returns>The components.</returns>
    private IEnumerable<IComponent> ConvertComponents(IResultDetails details, string devicePackageId, ITypedElement[] typedElements, IEnumerable<Models.IComponent> components)
    {
      foreach (var component in components)
      {
        // A component without an id is dropped together with its parameters, channels and sub
        // components.
        if (component.Id == null)
        {
          details.AddWarn($"The component {component.TypeUrn ?? "unknown"} does not have a id and is ignored.");
          continue;
        }

        // Asks the device package whether this component type defines extension sub components;
        // here the flag is only raised, never lowered.
        if (this.ComponentMayHaveExtensions(component, devicePackageId) && !this.hasAtLeastOneComponentWithExtension)
        {
          this.hasAtLeastOneComponentWithExtension = true;
        }

        // Each child collection is turned into an array right away, so its warnings are recorded
        // while this component is built.
        yield return new Component
                       {
                         Id = component.Id.Value,
                         TypeUrn = component.TypeUrn,
                         RefIds = component.RefIds,
                         Parameters = this.ConvertParameters(details, component.Parmeters).ToArray(),
                         Channels = this.ConvertChannels(details, component.Channels).ToArray(),
                         ChannelRefs = this.ConvertChannelRefs(details, component.ChannelRefs).ToArray(),
                         SubComponents = this.ConvertSubComponents(details, component, devicePackageId, typedElements, component.SubComponents).ToArray()
                       };
      }
    }

    /// <summary>
    /// Converts the parameters into a valid format.
    /// </summary>
    /// <param name="details">The details.</param>
    /// <param name="parameters">The parameters.</param>
    /// <returns>The parameters.</returns>
    private IEnumerable<IParameter> ConvertParameters(IResultDetails details, IEnumerable<Models.IParameter> parameters)
    {
      // Lazy: each parameter is converted, and any warning recorded, only as the result is
      // enumerated.
      foreach (var parameter in parameters)
      {
        if (string.IsNullOrWhiteSpace(parameter.Name))
        {
          details.AddWarn($"The parameter with the value {parameter.Value} has no name and was ignored.");
        }

        yield return new Parameter { Name = parameter.Name, Value = parameter.Value };
      }
    }

    /// <summary>
    /// Converts the channels into a valid format.
    /// </summary>
    /// <param name="details">The details.</param>
    /// <param name="channels">The channels.</param>
    /// <returns>The channels.</returns>
    private IEnumerable<IChannel> ConvertChannels(IResultDetails details, IEnumerable<Models.IChannel> channels)
    {
      foreach (var channel in channels)
      {
        if (channel.Id == null)
        {
          details.AddWarn($"The channel with the type urn {channel.TypeUrn} has no id and was ignored.");
          continue;
        }

        // Here Parameters stays a lazy sequence, unlike in components, so its conversion and
        // warnings happen each time that sequence is enumerated.
        yield return new Channel { Id = channel.Id.Value, TypeUrn = channel.TypeUrn, Parameters = this.ConvertParameters(details, channel.Parameters) };
      }
    }

    /// <summary>
    /// Converts the channel refs into a valid format.
    /// </summary>
    /// <param name="details">The details.</param>
    /// <param name="channelRefs">The channel refs.</param>
    /// <returns>The channel refs.</returns>
    private IEnumerable<IChannelRef> ConvertChannelRefs(IResultDetails details, IEnumerable<Models.IChannelRef> channelRefs)
    {
      foreach (var channelRef in channelRefs)
      {
        // The reference id is required; a channel ref without it is dropped.
        if (channelRef.RefId == null)
        {
          details.AddWarn($"The channel ref with the parameters {channelRef.Parameters} has no reference id and was ignored.");
          continue;
        }

        if (channelRef.Id == null)
        {
          details.AddWarn($"The channel ref with the reference id {channelRef.RefId} and the parameters {channelRef.Parameters} has no id and will be ignored in case of usage in a channel ref parameter.");
        }

        // A missing own id is only warned about: -1 is stored in its place and the channel ref is
        // kept.
        yield return new ChannelRef { Id = channelRef.Id ?? -1, RefId = channelRef.RefId.Value, Parameters = this.ConvertParameters(details, channelRef.Parameters).ToArray() };
      }
    }

    /// <summary>
    /// Converts the sub components into a valid format.
    /// </summary>
    /// <param name="details">The details.</param>
    /// <param name="component">The component.</param>
    /// <param name="devicePackageId">The device package identifier.</param>
    /// <param name="typedElements">The typed elements.</param>
    /// <param name="subComponents">The sub components.</param>
    /// <returns>The sub components.</returns>
    private IEnumerable<ISubComponent> ConvertSubComponents(IResultDetails details, Models.IComponent component, string devicePackageId, ITypedElement[] typedElements, IEnumerable<Models.ISubComponent> subComponents)
    {
      foreach (var subComponent in subComponents)
      {
        // Sub components without an id are dropped, along with their channels and parameters.
        if (subComponent.Id == null)
        {
          details.AddWarn($"The sub component with the type urn {subComponent.TypeUrn} has no id and was ignored.");
          continue;
        }

        // Unlike a component's, the sub component's RefIds may be extended with a location
        // reference taken from the parent component.
        yield return new SubComponent
                       {
                         Id = subComponent.Id.Value,
                         TypeUrn = subComponent.TypeUrn,
                         RefIds = this.GetCompleteSubComponentRefs(subComponent, component, devicePackageId, typedElements),
                         Parameters = this.ConvertParameters(details, subComponent.Parmeters).ToArray(),
                         Channels = this.ConvertChannels(details, subComponent.Channels).ToArray(),
                         ChannelRefs = this.ConvertChannelRefs(details, subComponent.ChannelRefs).ToArray()
                       };
      }
    }

    /// <summary>
    /// Leaves the references unchanged unless the package marks this sub component as an extension
    /// and none of its references points into the location tree. In that case it appends the first
    /// location the parent component refers to, if there is one. Example: parent refs [7, 12] with
    /// room 12 in the tree turn sub component refs [3] into [3, 12].
    /// </summary>
    private IEnumerable<int> GetCompleteSubComponentRefs(Models.ISubComponent subComponent, Models.IComponent component, string devicePackageId, ITypedElement[] typedElements)
    {
      // Only top-level typed elements of type Room start the search; GetRefToLocation then
      // descends into their children, whatever their type.
      var locations = typedElements.Where(typedElement => typedElement.Type.Equals(TypedElementTypeEnum.Room)).ToArray();
      if (!this.SubComponentIsExtension(subComponent, component, devicePackageId) || this.SubComponentHasAssocToLocation(subComponent, locations))
      {
        return subComponent.RefIds;
      }

      // ToList makes a new list, so appending here does not change the parsed sub component's own
      // RefIds.
      var refs = subComponent.RefIds.ToList();
      var locationRef = this.GetComponent2LocationRef(component, locations);
      if (locationRef != null)
      {
        refs.Add(locationRef.Value);
      }

      return refs;
    }

    private bool ComponentMayHaveExtensions(Models.IComponent component, string devicePackageId)
    {
      // Null-conditional lookup: an unknown package or component type counts as having no
      // extensions.
      var packageComponent = this.localDevicePackageCollection[devicePackageId]?.GetComponentByTypeUrn(component.TypeUrn);
      if (packageComponent != null)
      {
        return packageComponent.SubComponents.Any(subComponent => subComponent.Type.Equals(SubComponentType.Extension));
      }

      return false;
    }

    private bool SubComponentIsExtension(Models.ISubComponent subComponent, Models.IComponent component, string devicePackageId)
    {
      // The sub component type is looked up under its parent component's type urn; an unknown
      // package or type counts as not an extension.
      var packageComponent = this.localDevicePackageCollection[devicePackageId]?.GetSubComponentByTypeUrn(component.TypeUrn, subComponent.TypeUrn);
      if (packageComponent != null)
      {
        return packageComponent.Type.Equals(SubComponentType.Extension);
      }

      return false;
    }

    private int? GetComponent2LocationRef(Models.IComponent component, ITypedElement[] createdLocations)
    {
      return this.GetRefToLocation(component.RefIds.ToArray(), createdLocations);
    }

    /// <summary>
    /// A sub component counts as attached to a location when any of its references matches, at any
    /// depth, a location id greater than zero.
    /// </summary>
    private bool SubComponentHasAssocToLocation(Models.ISubComponent subComponent, ITypedElement[] createdLocations)
    {
      return this.GetRefToLocation(subComponent.RefIds.ToArray(), createdLocations) > 0;
    }

    /// <summary>
    /// Checks every ref against the ids of the current level first. Only when none matches does it
    /// recurse into each element's children, one element at a time. FirstOrDefault yields 0 when
    /// nothing matches, so 0 means not found and ids of 0 or below are never returned. Example:
    /// refs [4, 9] against top level [1], whose children are [9], find nothing at the top and then
    /// return 9 from the children of 1.
    /// </summary>
    private int? GetRefToLocation(int[] refs, ITypedElement[] createdLocations)
    {
      int? locationRef = refs.FirstOrDefault(componentRef => createdLocations.Any(location => location.Id.Equals(componentRef)));
      if (locationRef > 0)
      {
        return locationRef;
      }

      foreach (var locations in createdLocations)
      {
        locationRef = this.GetRefToLocation(refs, locations.TypedElements.ToArray());
        if (locationRef > 0)
        {
          return locationRef;
        }
      }

      return null;
    }

    /// <summary>
    /// Converts the typed elements into a valid format.
    /// </summary>
    /// <param name="details">The details.</param>
    /// <param name="typedElements">The typed elements.</param>
    /// <returns>The typed elements.</returns>
    private IEnumerable<ITypedElement> ConvertTypedElements(IResultDetails details, IEnumerable<Models.ITypedElement> typedElements)
    {
      // Recursive: each element's children go through the same conversion, so the checks and
      // defaults apply at every depth.
      foreach (var typedElement in typedElements)
      {
        // An element without an id is dropped together with its whole subtree.
        if (typedElement.Id == null)
        {
          details.AddWarn($"The typed element {typedElement.LogicalName ?? "unknown"} does not have a id and is ignored.");
          continue;
        }

        if (typedElement.Type == null)
        {
          details.AddWarn($"The type of typed element with the id {typedElement.Id} was not set therefore the default {TypedElementTypeEnum.Room} was taken.");
        }

        if (typedElement.SubType == null)
        {
          details.AddWarn($"The sub type of typed element with the id {typedElement.Id} was not set therefore the default {TypedElementSubTypeEnum.Locations} was taken.");
        }

        // Name prefers Name over LogicalName and is run through resource translation. LogicalName
        // is rebuilt from the sub type plus any trailing number. IconId falls back to 63 when the
        // converter returns nothing. Type, SubType and UiType take the class defaults when unset.
        yield return new TypedElement { Id = typedElement.Id.Value, Name = this.TranslateTypedElementName(string.IsNullOrEmpty(typedElement.Name) ? typedElement.LogicalName : typedElement.Name, "ImportConfigLocation"), LogicalName = this.ReceiveLogicalNameFromType(typedElement.SubType, typedElement.LogicalName, typedElement.LogicalName), IconId = this.iconIdConverter.Convert(typedElement.SubType ?? TypedElementSubTypeEnum.Locations) ?? 63, Type = typedElement.Type ?? DefaultTypedElementType, SubType = typedElement.SubType ?? DefaultTypedElementSubType, UiType = typedElement.SubType != null ? this.ConvertSubTypeToUiType(details, typedElement.SubType.Value) : DefaultUiType, RefIds = typedElement.RefIds, TypedElements = this.ConvertTypedElements(details, typedElement.TypedElements).ToArray() };
      }
    }

    /// <summary>
    /// Converts the sub type to UI type.
    /// </summary>
    /// <param name="details">The details.</param>
    /// <param name="subType">Type of the sub.</param>
    /// <param name="defaultUiType">The default UI Type</param>
    /// <returns>UiTypeEnum value for the given sub type</returns>
    private UiTypeEnum ConvertSubTypeToUiType(IResultDetails details, TypedElementSubTypeEnum subType, UiTypeEnum defaultUiType = DefaultUiType)
    {
      // Lookup in UiTypeSpecification; an unmapped sub type is reported and gets the fallback.
      if (!UiTypeSpecification.ContainsKey(subType))
      {
        details.AddWarn($"There is no matching UI type for the location sub type {subType} using the fallback ({defaultUiType}).");
        return defaultUiType;
      }

      return UiTypeSpecification[subType];
    }

    /// <summary>
    /// Translates the typed element name, if it matches to a known resource by his Id.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="prefix">The prefix.</param>
    /// <returns>The typed element name.</returns>
    private string TranslateTypedElementName(string name, string prefix = null)
    {
      // Blank input gives null. Otherwise the resource text wins, and the original name is kept
      // when no resource text is found.
      if (string.IsNullOrWhiteSpace(name))
      {
        return null;
      }

      var receiveName = this.ReceiveElementNameFromResource(name, prefix);
      return string.IsNullOrWhiteSpace(receiveName) ? name : receiveName;
    }

    /// <summary>
    /// Receives element name from resource.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="prefix">The prefix.</param>
    /// <returns>The typed element name.</returns>
    private string ReceiveElementNameFromResource(string name, string prefix = null)
    {
      // Builds a resource key from the prefix and the underscore-separated parts, keeping each
      // part's first character as given and lowering the rest. Example: "LIVING_ROOM" with prefix
      // "ImportConfigLocation" gives "ImportConfigLocationLivingRoom", while "living_room" gives
      // "ImportConfigLocationlivingroom".
      var elements = name.Split('_');

      // Empty parts, as between two underscores, add nothing to the key.
      var methodName = prefix + elements.Select(part => part.Length == 0 ? string.Empty : part.Substring(0, 1) + (part.Length > 1 ? part.Substring(1).ToLower() : string.Empty)).Aggregate((result, part) => result + part);

      // A numeric last part is split off again. For example, "ROOM_2" gives the key
      // "ImportConfigLocationRoom2", the number 2 and the base "ImportConfigLocationRoom". The
      // numbered key is tried first, then the base key, then the input name. A found text
      // containing {0} has the number formatted into it.
      if (int.TryParse(elements.Last(), out var number))
      {
        methodName = methodName.Substring(0, methodName.Length - number.ToString().Length);

        var getTextByName = Resources.ResourceManager.GetString(methodName + number) ?? Resources.ResourceManager.GetString(methodName) ?? name;
        return getTextByName.Contains("{0}") ? string.Format(getTextByName, number) : getTextByName;
      }

      // Without a trailing number only the full key is tried, falling back to the input name.
      return Resources.ResourceManager.GetString(methodName) ?? name;
    }

    /// <summary>
    /// The start comes from LogicalNameDefaultMapping for the sub type, or from the enum name when
    /// the mapping has none. A trailing number of logicalName, or else of name, is appended.
    /// Example: a null sub type and the logical name "Room007" give the Locations start followed by
    /// 7, since parsing drops the leading zeros.
    /// </summary>
    private string ReceiveLogicalNameFromType(TypedElementSubTypeEnum? subType, string logicalName = "", string name = "")
    {
      var type = subType ?? TypedElementSubTypeEnum.Locations;
      var logicalNameStart = LogicalNameDefaultMapping.GetLogicalName(EntityType.TypedElement, type.ToString()) ?? Enum.GetName(typeof(TypedElementSubTypeEnum), type);
      var logicalNameEnding = this.ReceiveNumericEnding(logicalName) ?? this.ReceiveNumericEnding(name);

      return logicalNameEnding == null
               ? logicalNameStart
               : $"{logicalNameStart}{logicalNameEnding}";
    }

    private int? ReceiveNumericEnding(string text)
    {
      if (string.IsNullOrWhiteSpace(text))
      {
        return null;
      }

      // No trailing digits give an empty match, and digits too large for an int fail to parse;
      // both yield null.
      var resultParse = int.TryParse(NumericEnding.Match(text).Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var numericEnding);
      return resultParse ? numericEnding : (int?)null;
    }

    /// <summary>
    /// Lazy: yields one mismatch entry for each offline component and each unsupported component,
    /// which ConvertProject turns into warnings.
    /// </summary>
    private IEnumerable<ResultDetail.ComponentMismatch> ConvertComponentMismatches(Models.IConfiguration configuration, IProject project)
    {
      // Maps device id to package id. Devices without an id are grouped under 0, and for a
      // repeated id the first device's package is kept.
      var devicePackages = (configuration.Devices ?? new Models.IDevice[0]).GroupBy(device => device.Id ?? default(int)).ToDictionary(group => group.Key, group => group.First().PackageId);
      // DCS line id to name, used to name the lines a mismatched component refers to.
      var dcsLines = this.CollectDcsLines(project.TypedElements).ToDictionary(line => line.Id, line => line.Name);

      foreach (var offlineComponent in configuration.OfflineComponents ?? new Models.IOfflineComponent[0])
      {
        var packageId = offlineComponent.RefIds.FirstOrDefault(id => devicePackages.ContainsKey(id));
        var refsToDcsLines = offlineComponent.RefIds.Where(id => dcsLines.ContainsKey(id));
        yield return new ResultDetail.ComponentMismatch
                       {
                         HostingPackageId = packageId > 0 ? devicePackages[packageId] : devicePackages.FirstOrDefault().Value ?? string.Empty,
                         BusAddress = offlineComponent.BusAddress,
                         Line = string.Join(",", refsToDcsLines.Select(id => dcsLines[id]))
                       };
      }

      // Same lookup as for offline components, with the type name and version added.
      foreach (var unsupportedComponent in configuration.UnsupportedComponents ?? new Models.IUnsupportedComponent[0])
      {
        var packageId = unsupportedComponent.RefIds.FirstOrDefault(id => devicePackages.ContainsKey(id));
        var refsToDcsLines = unsupportedComponent.RefIds.Where(id => dcsLines.ContainsKey(id));
        yield return new ResultDetail.ComponentMismatch
                       {
                         HostingPackageId = packageId > 0 ? devicePackages[packageId] : devicePackages.FirstOrDefault().Value ?? string.Empty,
                         BusAddress = unsupportedComponent.BusAddress,
                         Line = string.Join(",", refsToDcsLines.Select(id => dcsLines[id])),
                         TypeName = unsupportedComponent.TypeName,
                         Version = unsupportedComponent.Version
                       };
      }
    }

    /// <summary>
    /// Yields matching DCS line elements and their matching descendants in depth-first order. The
    /// children of a non-matching element are not searched, so a DCS line below such an element is
    /// not found.
    /// </summary>
    private IEnumerable<ITypedElement> CollectDcsLines(IEnumerable<ITypedElement> typedElements)
    {
      foreach (var typedElement in typedElements)
      {
        if (typedElement.Type == TypedElementTypeEnum.FunctionalInstallationVersions && typedElement.SubType == TypedElementSubTypeEnum.DcsLine)
        {
          yield return typedElement;

          if (typedElement.TypedElements.Any())
          {
            foreach (var dcsLine in this.CollectDcsLines(typedElement.TypedElements))
            {
              yield return dcsLine;
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns null when settings are missing, the error having already been recorded by
    /// ConvertProject. Otherwise each missing flag is noted as information and becomes false, and a
    /// blank name becomes the default project name.
    /// </summary>
    private IProjectSettings ConvertSettings(IResultDetails details, Models.IProjectSettings settings)
    {
      if (settings != null)
      {
        if (settings.AlarmSystemSettings == null)
        {
          details.AddInfo("AlarmSystemSettings was not given and set to default.");
        }

        if (settings.DoorCommunicationSettings == null)
        {
          details.AddInfo("DoorCommunicationSettings was not given and set to default.");
        }

        if (settings.LogicEditorSettings == null)
        {
          details.AddInfo("LogicEditorSettings was not given and set to default.");
        }

        if (settings.ScenesSettings == null)
        {
          details.AddInfo("ScenesSettings was not given and set to default.");
        }

        if (settings.TimerSettings == null)
        {
          details.AddInfo("TimerSettings was not given and set to default.");
        }

        if (settings.VisualizationSettings == null)
        {
          details.AddInfo("VisualizationSettings was not given and set to default.");
        }

        return new ProjectSettings
                 {
                   Name = string.IsNullOrWhiteSpace(settings.Name) ? Resources.DefaultTextNewProject : settings.Name,
                   AlarmSystemSettings = settings.AlarmSystemSettings ?? default(bool),
                   DoorCommunicationSettings = settings.DoorCommunicationSettings ?? default(bool),
                   LogicEditorSettings = settings.LogicEditorSettings ?? default(bool),
                   ScenesSettings = settings.ScenesSettings ?? default(bool),
                   TimerSettings = settings.TimerSettings ?? default(bool),
                   VisualizationSettings = settings.VisualizationSettings ?? default(bool)
                 };
      }

      return null;
    }
  }
}
