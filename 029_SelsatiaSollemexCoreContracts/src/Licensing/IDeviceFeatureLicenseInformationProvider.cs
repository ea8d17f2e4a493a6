namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    /// <summary>
    /// Provides the licence items of the licensable device features.
    /// </summary>
    public interface IDeviceFeatureLicenseInformationProvider : ILicenseInformationProvider
    {
    }
}
