/*
 * Tells the caller whether applying the configuration requires a restart.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    public interface IGdsResponseForSetDeviceConfiguration : IGdsResponse
    {        
        bool RestartRequired { get; }
    }
}
