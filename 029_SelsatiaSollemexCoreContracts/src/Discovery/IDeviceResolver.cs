using System;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
  /// <summary>
  /// The devicediscovery service that contains received discoveryinformation
  /// </summary>
  /// <remarks>This service could be updated via Ssdp multicast as well as queried for a device again. It should always provide the lastest information</remarks>
  public interface IDeviceResolver
  {
    #region for connection

    /// <summary>
    /// Provides device connection informations
    /// </summary>
    /// <param name="id">The discovered deviceId</param>
    /// <returns>A connection informaitons if message recieved or already discovered</returns>
    IDeviceConnectionInfo GetDeviceConnectionInfo(string deviceId);

    /// <summary>
    /// Provides device connection informations
    /// </summary>
    /// <param name="id">The associated device (does only work for physical devices)</param>
    /// <returns>A connection informaitons if message recieved or already discovered</returns>
    IDeviceConnectionInfo GetDeviceConnectionInfo(IPhysicalDeviceModel model);
    #endregion
    
    #region for display info/discovery info

    /// <summary>
    /// Compares two discovered devices, based on physical id.
    /// <p>
    /// Convenient method for avoiding naming of <see cref="IDiscoveredDeviceModel.Uid"/> to human readable
    /// </summary>
    /// <param name="discoveredDevice"></param>
    /// <param name="model"></param>
    /// <returns></returns>
    bool Compare(IDiscoveredDeviceModel discoveredDevice, string model);
    
    /// <summary>
    /// Provides device connection informations
    /// </summary>
    /// <param name="config">The discovered model</param>
    /// <returns>A connection informaitons</returns>
    IDeviceConnectionInfo GetDeviceConnectionInfo(IDiscoveredDeviceModel discoveredDeviceModel);


    /// <summary>
    /// Provides a device by its id
    /// </summary>
    /// <param name="id">The discovered deviceId</param>
    /// <returns>A device information if message recieved or already discovered</returns>
    IDiscoveredDeviceModel GetDiscoveredDeviceById(string deviceId);
  
    /// <summary>
    /// Provides a device discovery url
    /// </summary>
    /// <param name="id">The discovered deviceId</param>
    /// <returns>A device discovery url if message recieved or already discovered</returns>
    Uri GetDeviceDescritpionUrl(string deviceId);


    /// <summary>
    /// Provides a device/entityName by its id
    /// </summary>
    /// <param name="deviceId">The discovered deviceId</param>
    /// <returns>A human readable device/entityName if message recieved or already discovered</returns>
    string GetEntityName(string deviceId);

    /// <summary>
    /// Provides state of Gds service
    /// </summary>
    /// <param name="deviceId">The discovered deviceId</param>
    /// <returns>true if gds is discovered and false if not</returns>
    bool GetHasGds(string deviceId);
    #endregion
  }
}
