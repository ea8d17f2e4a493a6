namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using Selsatia.Sollemex.Core.Contracts.Channel;
  using System.Collections.Generic;

  /// <summary>
  /// FunctionUrn alone is not unique. It takes FunctionUrn together with the index in FunctionId to
  /// identify a function type.
  /// </summary>
  public interface IPackageSlotSupportedFunction
  {
    /// <summary>
    /// FunctionId (e.g., "switch1"). Index is used for settings (currently only
    /// needed by smart home extension. If no index used, id is "").
    /// </summary>
    string FunctionId { get; }

    /// <summary>
    /// FunctionUrn is used as pointer for the function (non-unique).
    /// In addition to the FunctionUrn, the index is used to identify function-type.
    /// </summary>
    string FunctionUrn { get; }

    /// <summary>
    /// Mapping to the existing channelTypeUrn in the internal-ChannelMapping file.
    /// </summary>
    string ChannelTypeUrn { get; }

    /// <summary>
    /// How data is assigned when this function is created.
    /// </summary>
    DataAssignmentType AssignmentType { get; }

    /// <summary>
    /// Datapoint name mappings to apply to the function.
    /// </summary>
    IEnumerable<IPackageSlotFunctionDatapoint> Datapoints { get; }

    /// <summary>
    /// Channel parameters to set when the function is created.
    /// </summary>
    IEnumerable<IPackageSlotChannelParameter> ChannelParameter { get; }
  }
}
