namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    /// <summary>
    /// Licence list entry for a licensable device feature of a device.
    /// </summary>
    public interface IDeviceFeatureLicenseItemViewModel : ILicenseItemViewModel
    {
    }
}
