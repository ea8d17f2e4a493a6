/*
 * Maps a datapoint name to its configuration URN string.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    public interface IConfigurationChannelUrnService
    {
        string GetConfigurationUrn(string datapointName);
    }
}
