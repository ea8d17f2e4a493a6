/*
 * Exposes license items as an observable collection for binding.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using Selsatia.Sollemex.Universal.Collections;

    public interface ILicenseInformationProvider
    {
        IObservableCollection<ILicenseItemViewModel> LicenseItems { get; }
    }
}
