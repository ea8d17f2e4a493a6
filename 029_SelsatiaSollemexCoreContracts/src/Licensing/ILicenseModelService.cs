/*
 * Keeps the project's license models in an observable collection, adds licenses from streams,
 * deletes unused licenses and checks whether a matching license exists for a device.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Collections;
using System.IO;

namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public interface ILicenseModelService
    {
        IObservableCollection<ILicenseModel> Licenses { get; }

        /// <summary>
        /// Takes several streams at once and reports the combined outcome as one ILicenseAddResult.
        /// </summary>
        ILicenseAddResult Add(Stream[] licenseFiles);

        void DeleteUnusedLicenses(ILicenseModel[] licenses);

        /// <summary>
        /// vendor defaults to "selsatia" when not given.
        /// </summary>
        bool IsLicenseExisting(IPhysicalDeviceModel deviceModel, string domain, string feature, string vendor = "selsatia");
    }
}
