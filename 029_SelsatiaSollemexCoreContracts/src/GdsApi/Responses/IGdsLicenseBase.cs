namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    /// <summary>
    /// Common type of the licence entries a device reports: raw licence data or licence information.
    /// </summary>
    public interface IGdsLicenseBase
    {
    }
}
