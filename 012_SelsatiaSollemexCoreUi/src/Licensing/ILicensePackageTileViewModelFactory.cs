/*
 * Builds the license package tile view models for a given physical device model.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Ui.Licensing
{
    public interface ILicensePackageTileViewModelFactory
    {
        IEnumerable<ILicensePackageTileViewModel> GetViewModels(IPhysicalDeviceModel device);
    }
}
