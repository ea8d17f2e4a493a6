/*
 * Describes one device function. Channels and parameters are stored in dictionaries keyed by
 * string, exposed as value sequences and looked up by key, with null returned for unknown keys.
 * The nested Channel adds function-specific data to a package channel, and SetupChannelParameter
 * is a key/value pair.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
  /// <summary>
  /// Represents a device function.
  /// </summary>
  public class PackageFunctionModel : PackageModelBase, IPackageFunctionModel
  {
    private IDictionary<string, IPackageChannelModel> channels;
    private IDictionary<string, IPackageParameterModelBase> parameter;

    public string DefaultIcon
    {
      get; internal set;
    }

    public string Trade
    {
      get; internal set;
    }

    public bool SupportsTimer
    {
      get; internal set;
    }

    public IPackageParameterSetsModel ParameterSets
    {
      get; internal set;
    }

    /// <summary>
    /// Shares its field with Channels and GetChannel, so assigning a new dictionary changes what
    /// both of them return.
    /// </summary>
    public IDictionary<string, IPackageChannelModel> ChannelDictionary
    {
      get
      {
        return this.channels;
      }
      set
      {
        this.channels = value;
      }
    }

    public IEnumerable<IPackageChannelModel> Channels
    {
      get
      {
        // The order follows whatever order the assigned dictionary enumerates its values in.
        return this.channels.Values;
      }
    }

    public IEnumerable<IPackageParameterModelBase> Parameter
    {
      get
      {
        return this.parameter.Values;
      }
    }

    /// <summary>
    /// Write-only: the dictionary is set here and read back only through Parameter and
    /// GetParameter.
    /// </summary>
    internal IDictionary<string, IPackageParameterModelBase> ParameterDictionary {
      set {
        this.parameter = value;
      }
    }

    public IPackageChannelModel GetChannel(string urn)
    {
      // Checking ContainsKey before the indexer turns an unknown urn into null instead of a
      // KeyNotFoundException. Key matching uses the assigned dictionary's comparer.
      if (!this.channels.ContainsKey(urn))
      {
        return null;
      }

      return this.channels[urn];
    }

    public IPackageParameterModelBase GetParameter(string id)
    {
      // Same lookup rule as GetChannel, applied to parameter ids.
      if (!this.parameter.ContainsKey(id))
      {
        return null;
      }

      return this.parameter[id];
    }

    /// <summary>
    /// Represents a specific channel in a function.
    /// </summary>
    public class Channel : PackageChannelModel, IPackageFunctionChannelModel
    {
      /// <summary>
      /// Gets the parent function.
      /// </summary>
      public IPackageFunctionModel ParentFunctionModel { get; internal set; }
      public string FullName
      {
        get;
        internal set;
      }

      public string Trade
      {
        get;
        internal set;
      }

      public DataAssignmentType AssignmentType
      {
        get;
        internal set;
      }

      public string AssignmentHeader
      {
        get;
        internal set;
      }

      public bool UserRestricted
      {
        get;
        internal set;
      }

      public FunctionContextType Context
      {
        get;
        internal set;
      }

      public string Id
      {
        get;
        internal set;
      }

      public string Group
      {
        get;
        internal set;
      }

      public string GroupName
      {
        get;
        internal set;
      }

      public IEnumerable<string> SupportedChannels
      {
        get;
        internal set;
      }
    }

    public class SetupChannelParameter : IPackageSetupChannelParameter
    {
      public string Key
      {
        get;
        internal set;
      }

      public string Value
      {
        get;
        internal set;
      }
    }
  }
}
