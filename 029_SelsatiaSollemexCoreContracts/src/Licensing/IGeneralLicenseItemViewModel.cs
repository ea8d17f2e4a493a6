namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    /// <summary>
    /// Licence list entry for the licences of a device that are not device feature extensions.
    /// </summary>
    public interface IGeneralLicenseItemViewModel : ILicenseItemViewModel
    {
    }
}
