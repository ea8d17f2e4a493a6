/*
 * GDS request that writes device configuration as a dictionary of settings keyed by string, with
 * an Ipc flag.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests
{
    public interface IGdsRequestToSetDeviceConfiguration : IGdsRequest
    {
        bool Ipc { get; }

        IDictionary<string, object> DeviceConfiguration { get; }
    }
}
