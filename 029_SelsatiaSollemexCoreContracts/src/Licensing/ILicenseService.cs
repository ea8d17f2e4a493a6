/*
 * License operations: observable items, adding licenses from file names, adding a device's
 * licenses with a notifier, and removing unused ones.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Collections;

    public interface ILicenseService
    {
        IObservableCollection<ILicenseItemViewModel> LicenseItems { get; }

        ILicenseAddResult Add(string[] fileNames);

        void AddLicensesFromDeviceAndShowNotifier(IPhysicalDeviceModel physicalDeviceModel);

        void FindAndDeleteUnusedLicenses();
    }
}
