/*
 * Models one device package. Plain properties hold values such as the file path, versions and
 * names. Sub-devices, system type, tags, definitions, error types and cross-device features are
 * filled lazily by callbacks passed to the constructor. Each lazy getter checks its backing field,
 * runs the matching callback with this model when the field is empty, and returns whatever the
 * field holds afterwards. The lookup methods either walk sub-devices, components and
 * sub-components or forward to the package definitions, so calling them can trigger that
 * evaluation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
  public class PackageDeviceModel : IPackageDeviceModel
  {
    /// <summary>
    /// Evaluator callbacks: each receives this model and can store its result through the matching
    /// internal setter. None of them runs at construction, only on a read that finds its field
    /// empty.
    /// </summary>
    private readonly Action<PackageDeviceModel> evaluateSubDevices;
    private readonly Action<PackageDeviceModel> evaluateSystemType;
    private readonly Action<PackageDeviceModel> evaluateTags;
    private readonly Action<PackageDeviceModel> evaluateDefinition;
    private readonly Action<PackageDeviceModel> evaluateErrors;
    private readonly Action<PackageDeviceModel> evaluateCrossDeviceFeatures;

    private IEnumerable<IPackageSubDeviceModel> subDevices;
    private SystemTypeEnum? systemType;
    private IEnumerable<string> tags;

    private PackageDefinitionsModel packageDefinitions;
    private IPackageErrorTypesModel packageErrorTypesModel;
    private IPackageFeatureDefinitions packageFeatureDefinitions;
    private string packageId;

    /// <summary>
    /// The parameter order differs from the field order, with system type and tags before
    /// sub-devices, so positional callers must follow this signature rather than the field list.
    /// </summary>
    public PackageDeviceModel(Action<PackageDeviceModel> evaluateSystemType,
                              Action<PackageDeviceModel> evaluateTags,
                              Action<PackageDeviceModel> evaluateSubDevices,
                              Action<PackageDeviceModel> evaluateDefinition,
                              Action<PackageDeviceModel> evaluateErrors,
                              Action<PackageDeviceModel> evaluateCrossDeviceFeatures)
    {
      this.evaluateSystemType = evaluateSystemType;
      this.evaluateTags = evaluateTags;
      this.evaluateSubDevices = evaluateSubDevices;
      this.evaluateDefinition = evaluateDefinition;
      this.evaluateErrors = evaluateErrors;
      this.evaluateCrossDeviceFeatures = evaluateCrossDeviceFeatures;
    }

    public string FilePath
    {
      get; internal set;
    }

    public Version FirmwareVersion
    {
      get; set;
    }

    public string FirmwareVersionShort
    {
      get; internal set;
    }

    public string HardwareVersion
    {
      get; internal set;
    }

    public int HardwareIndex
    {
      get; internal set;
    }

    public string PackageId
    {
      get
      {
        // The id is built once, and only when no id is stored yet and Type, FirmwareVersionShort
        // and HardwareVersion are all non-empty. Until then the getter returns the stored null or
        // empty value and retries on every read. Once cached, later changes to Type or the
        // versions do not alter it; only the internal setter does.
        if (string.IsNullOrEmpty(this.packageId) &&
            !string.IsNullOrEmpty(this.FirmwareVersionShort) &&
            !string.IsNullOrEmpty(this.HardwareVersion) &&
            !string.IsNullOrEmpty(this.Type))
        {
          this.packageId = DevicePackageIdBuilder.Create(this.Type, this.FirmwareVersionShort, this.HardwareVersion);
        }

        return this.packageId;
      }
      internal set
      {
        this.packageId = value;
      }
    }

    public bool IsSpecialDevicePackage
    {
      get; internal set;
    }

    public string Manufacturer
    {
      get; internal set;
    }

    public string ModelName
    {
      get; internal set;
    }

    public IEnumerable<IPackageSubDeviceModel> SubDevices
    {
      get
      {
        // Evaluation runs whenever the field is null, so a callback that stores nothing is called
        // again on the next read, and the caller gets an empty sequence rather than null.
        if (this.subDevices == null)
        {
          this.evaluateSubDevices(this);
        }

        return this.subDevices ?? Enumerable.Empty<IPackageSubDeviceModel>();
      }
      internal set
      {
        this.subDevices = value;
      }
    }

    public IEnumerable<IDataPointDefinition> DataPointDefinitionCollection
    {
      get
      {
        // Reading this goes through PackageDefinitions, so the first access can run
        // evaluateDefinition.
        return this.PackageDefinitions.DataPoints;
      }
    }

    public IEnumerable<IChannelDefinition> ChannelDefinitionCollection
    {
      get
      {
        return this.PackageDefinitions.Channels;
      }
    }

    public IEnumerable<IPackageModuleSpecificMapping> DualTecMappings
    {
      get; set;
    }

    public string LogicalNameTemplate
    {
      get; internal set;
    }

    public string Name
    {
      get; internal set;
    }

    public string OrderNumber
    {
      get; internal set;
    }

    public string ReleaseNotes
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets or sets a value indicating whether after downloading package, a reset is required for the device.
    /// </summary>
    /// <value>
    ///   <c>true</c> if reset is required; otherwise, <c>false</c>.
    /// </value>
    public bool ResetRequired
    {
      get; internal set;
    }

    public SystemTypeEnum SystemType
    {
      get
      {
        if (!this.systemType.HasValue)
        {
          // If the callback leaves the value unset, GetValueOrDefault yields the enum's zero
          // value, and the callback runs again on the next read.
          this.evaluateSystemType(this);
        }

        return this.systemType.GetValueOrDefault();
      }
      internal set
      {
        this.systemType = value;
      }
    }

    public IEnumerable<string> Tags
    {
      get
      {
        if (this.tags == null)
        {
          // Same pattern as SubDevices: a null field triggers evaluateTags, and a result that
          // stays null reads as an empty sequence.
          this.evaluateTags(this);
        }

        return this.tags ?? Enumerable.Empty<string>();
      }
      set
      {
        this.tags = value;
      }
    }

    /// <summary>
    ///   Gets or sets the min XML-RPC configuration version this device supports to configure over air (OA)
    /// </summary>
    public Version ObvobexConfigurationMinVersion
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets the lowest supported gds interface version.
    /// </summary>
    public Version GdsDeviceChannelComponentsStateVersion
    {
      get;
      internal set;
    }

    public string Type
    {
      get; set;
    }

    public int XmlRpcPort
    {
      get; internal set;
    }

    public Uri XmlRpcUrl
    {
      get; internal set;
    }

    public IPackageErrorTypesModel Errors
    {
      get
      {
        if (this.packageErrorTypesModel == null)
        {
          // Unlike SubDevices and Tags there is no fallback here: if evaluateErrors stores
          // nothing, null is returned.
          this.evaluateErrors(this);
        }

        return this.packageErrorTypesModel;
      }
      set
      {
        this.packageErrorTypesModel = value;
      }
    }

    public IPackageFeatureDefinitions CrossDeviceFeatures
    {
      get
      {
        if (this.packageFeatureDefinitions == null)
        {
          // Same rule as Errors: null is returned when evaluateCrossDeviceFeatures stores nothing.
          this.evaluateCrossDeviceFeatures(this);
        }

        return this.packageFeatureDefinitions;
      }
      set
      {
        this.packageFeatureDefinitions = value;
      }
    }

    public IDictionary<FeatureEnum, IPackageFeatureModel> Features
    {
      get; set;
    }

    public IDictionary<DeviceHintEnum, IPackageDeviceInteractionHint> DeviceInteractionHints
    {
      get; set;
    }

    internal bool HasTags
    {
      get
      {
        // Reads the field directly, so it reports whether tags are present without running
        // evaluateTags, which reading Tags would do.
        return this.tags != null;
      }
    }

    internal bool HasSystemType
    {
      get
      {
        // Checks the nullable field without running evaluateSystemType, unlike the SystemType
        // getter.
        return this.systemType.HasValue;
      }
    }

    internal PackageDefinitionsModel PackageDefinitions
    {
      get
      {
        // Both definition collections and every Get*Definition method route through this getter.
        if (this.packageDefinitions == null)
        {
          this.evaluateDefinition(this);
        }

        return this.packageDefinitions;
      }
      set
      {
        this.packageDefinitions = value;
      }
    }

    /// <summary>
    /// Gets the package container to retrieve package specific files.
    /// </summary>
    public IFileContainer GetContainer()
    {
      // A new container is created from FilePath on each call; nothing is cached on the model.
      return new ZipFileContainer(DotNet45Zip.OpenInMemoryStatic(this.FilePath), this.FilePath);
    }

    public IDataPointDefinition GetDataPointDefinition(string urn)
    {
      return this.PackageDefinitions.GetDataPointDefinition(urn);
    }

    public IValueDefinition GetValueDefinition(string urn)
    {
      return this.PackageDefinitions.GetValueDefinition(urn);
    }

    public ISubtypeDefinition GetSubtypeDefinition(string urn)
    {
      return this.PackageDefinitions.GetSubTypeDefinition(urn);
    }

    public IChannelDefinition GetChannelDefinition(string urn)
    {
      return this.PackageDefinitions.GetChannelDefinition(urn);
    }

    public IPackageComponentModel GetComponentByTypeUrn(string componentUrn)
    {
      // Flattens the components of all sub-devices in order and returns the first one whose
      // TypeUrn equals the argument by string ==, or null if none matches.
      return this.SubDevices.SelectMany(sd => sd.Components).FirstOrDefault(cmp => cmp.TypeUrn == componentUrn);
    }

    public IEnumerable<IPackageSubComponentModel> GetAllSubComponentByTypeUrn(string subComponentUrn)
    {
      // Unlike the single lookup, this returns every match across all components as a deferred
      // query, so SubDevices is read again each time the result is enumerated.
      return this.SubDevices.SelectMany(sd => sd.Components)
                            .SelectMany(cmp => cmp.SubComponents)
                            .Where(sub => sub.TypeUrn == subComponentUrn);
    }

    public IPackageSubComponentModel GetSubComponentByTypeUrn(string componentUrn, string subComponentUrn)
    {
      // Filters components by componentUrn first, then searches only their sub-components. Equals
      // is called on the arguments, so a null componentUrn or subComponentUrn throws once there is
      // an element to compare.
      return this.SubDevices.SelectMany(sd => sd.Components.Where(component => componentUrn.Equals(component.TypeUrn)))
                            .SelectMany(cmp => cmp.SubComponents)
                            .FirstOrDefault(sub => subComponentUrn.Equals(sub.TypeUrn));
    }

    public IPackageDeviceInteractionHint TryGetHint(DeviceHintEnum hintType)
    {
      // Checking ContainsKey first turns a missing hint type into null instead of letting the
      // indexer throw.
      if (!this.DeviceInteractionHints.ContainsKey(hintType))
      {
        return null;
      }

      return this.DeviceInteractionHints[hintType];
    }

    public IEnumerable<IPackageComponentModel> GetPossibleParentsForSubComponent(IPackageSubComponentModel packageSubComponentModel)
    {
      // This is an iterator: it runs lazily, in sub-device order and then component order, each
      // time the result is enumerated.
      foreach (var packageComponentModel in this.SubDevices.SelectMany(subDevice => subDevice.Components))
      {
        var subComponent = packageComponentModel.GetSubComponent(packageSubComponentModel.TypeUrn);
        // Keeps a component only when it holds a sub-component of this type URN whose Type is
        // Channel. A null lookup makes the comparison null, and the != true test skips that case
        // as well.
        if (subComponent?.Type.Equals(SubComponentType.Channel) != true)
        {
          continue;
        }

        yield return packageComponentModel;
      }
    }

    public override string ToString()
    {
      // With Name "Dimmer" and FirmwareVersion 1.4.2 this gives "Dimmer_1.4.2"; a null version
      // leaves a trailing underscore.
      return this.Name + "_" + this.FirmwareVersion?.ToString();
    }
  }
}
