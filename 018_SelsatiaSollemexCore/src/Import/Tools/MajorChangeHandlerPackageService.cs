/*
 * Navigates a package device model step by step. GetSubdevice selects the first sub-device,
 * GetChannel picks a channel by type URN, GetDataPoint picks a datapoint by type URN, and GetModel
 * casts the current node. Calls must follow that order: a step taken out of order, or a miss, sets
 * null, and the null carries through the remaining steps.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
using System.Linq;

namespace Selsatia.Sollemex.Core.Import.Tools
{
  internal class MajorChangeHandlerPackageService : IMajorChangeHandlerPackageService
  {
    #region Fields

    private readonly IPackageDeviceModel packageDeviceModel;

    /// <summary>
    /// Holds the node reached by the last step. Because this is shared mutable state, one instance
    /// tracks only one path at a time.
    /// </summary>
    private object currentModel;

    #endregion Fields

    #region Constructors

    public MajorChangeHandlerPackageService(IPackageDeviceModel packageDeviceModel)
    {
      this.packageDeviceModel = packageDeviceModel;
    }

    #endregion Constructors

    #region Methods

    public IMajorChangeHandlerPackageService GetSubdevice()
    {
      // Restarts navigation from the top, considering only the first sub-device.
      this.currentModel = this.packageDeviceModel?.SubDevices?.FirstOrDefault();
      return this;
    }

    public IMajorChangeHandlerPackageService GetChannel(IXmlEntry channel)
    {
      this.currentModel = (this.currentModel as IPackageSubDeviceModel)?.GetChannel(channel.GetElementValue<string>("ChannelTypeUrn"));
      return this;
    }

    public IMajorChangeHandlerPackageService GetDataPoint(IXmlEntry datapoint)
    {
      // Compares with string Equals, so matching is case-sensitive, and datapoints with a null
      // TypeUrn never match.
      this.currentModel = (this.currentModel as IPackageChannelModel)?.DataPoints?.FirstOrDefault(dp => dp.TypeUrn?.Equals(datapoint.GetElementValue<string>("DataPointTypeUrn")) ?? false);
      return this;
    }

    public TPackageModel GetModel<TPackageModel>() where TPackageModel : class
    {
      // Returns null when the current node is not of the requested type.
      return this.currentModel as TPackageModel;
    }

    #endregion Methods
  }
}
